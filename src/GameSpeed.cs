/*
 * Three game speeds ascending from SLOW 0 to FAST 2.
 */
using Newtonsoft.Json;

public enum GameSpeed
{
	SLOW = 0,
	MEDIUM = 1,
	FAST = 2
}
