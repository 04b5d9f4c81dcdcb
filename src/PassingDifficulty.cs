/*
 * Pass difficulty levels numbered 0 to 3, with IGNORE first as the default.
 */
using Newtonsoft.Json;

public enum PassingDifficulty
{
    IGNORE,
    EASY,
    NORMAL,
    HARD
}
