/*
 * Deep-space events and the options they offer.
 */
public enum FTLEventType
{
	/// <summary>
	/// Zero, so a default or unset value means no event; the members after it take 1, 2 and upward
	/// in this order.
	/// </summary>
	None = 0,
	Vessel,
	Asteroid,
	Alien,
	Merchant,
	Nebula,
}

public enum FTLOptionType
{
	/// <summary>
	/// Zero, so a default or unset value means no option.
	/// </summary>
	None = 0,
	GainCard,
	GainTwoOxygen,
	SacrificeForMetal,
	TakeSample,
	SendMiningRobot,
	Detonate,
	CreateMetal,
	CreateLife,
	CreatePlanet,
	ChooseCardOne,
	ChooseCardTwo,
	ChooseCardThree,
	SendScientist,
	ConvertToMatter,
}
