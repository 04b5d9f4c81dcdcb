/*
 * Five agent property names, numbered zero to four by default.
 */
using UnityEngine;

public enum AgentProperty
{
	duration,
	match,
	goal,
	assist,
	signing
}
