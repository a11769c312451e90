/// <summary>
/// Mission goal kinds; Vehicle checks Velocity and StickManPart checks Bones against the active
/// mission.
/// </summary>
public enum GoalType
{
	Score,
	Bones,
	Flips,
	Air,
	VehicleParts,
	ScoreWithoutVehicle,
	Velocity
}
