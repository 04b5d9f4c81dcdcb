/*
 * Playing positions ATT, MID and DEF, implicitly numbered 0 to 2.
 */
using UnityEngine;

public enum PlayingPosition
{
	ATT,
	MID,
	DEF
}
