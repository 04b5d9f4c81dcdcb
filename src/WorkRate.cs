/*
 * Work rates EASY, MEDIUM and HARD, explicitly numbered 0 to 2.
 */
using Newtonsoft.Json;

public enum WorkRate
{
	EASY = 0,
	MEDIUM = 1,
	HARD = 2
}
