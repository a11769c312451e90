/*
 * Three frame-rate tiers, from HighFPS at 0 down to LowFPS at 2.
 */
using UnityEngine;

public enum FPSCook
{
	HighFPS,
	MidFPS,
	LowFPS
}
