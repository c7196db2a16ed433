/*
 * The five resources; Cost keeps them in this order, indexed by value - 1.
 */
public enum ResourceType
{
	None = 0,
	Hydrogen = 1,
	Oxygen = 2,
	Metal = 3,
	Card = 4,
	Colonist = 5,
}
