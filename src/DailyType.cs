/// <summary>
/// Five daily kinds, Coin through StickMan, valued 0 to 4 in order.
/// </summary>
public enum DailyType
{
	Coin,
	Map,
	Prop,
	Vehicle,
	StickMan
}
