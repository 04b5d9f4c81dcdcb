/*
 * Game lifecycle states: STARTED 0, ABORTED 1, COMPLETED 2.
 */
using Newtonsoft.Json;

public enum GameState
{
	STARTED = 0,
	ABORTED = 1,
	COMPLETED = 2
}
