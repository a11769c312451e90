/*
 * Score categories passed with points, such as VehicleBreak from VehiclePart.OnJointBreak.
 */
using UnityEngine;

public enum ScoreEnum
{
	Regular,
	BoneBreak,
	Dismembered,
	VehicleBreak,
	Air,
	Flip
}
