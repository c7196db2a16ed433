/*
 * What a tooltip shows.
 */
public enum TooltipType
{
	None,
	Card,
}
