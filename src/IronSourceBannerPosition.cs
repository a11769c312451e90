/// <summary>
/// Banner placement values, starting at TOP = 1 so BOTTOM is 2.
/// </summary>
public enum IronSourceBannerPosition
{
	TOP = 1,
	BOTTOM
}
