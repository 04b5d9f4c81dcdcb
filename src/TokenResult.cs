/// <summary>
/// Token check outcomes; SUCCESS is 3, so a default value reads TOKEN_NOT_FOUND.
/// </summary>
public enum TokenResult
{
	TOKEN_NOT_FOUND = 0,
	TOKEN_EXPIRED = 1,
	NOT_USED = 2,
	SUCCESS = 3,
	INTERNAL_ERROR = 4
}
