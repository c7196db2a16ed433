/*
 * What a click on the board means at the moment.
 */
public enum InputState
{
	Playing,
	UnitSelected,
	CastingCard,
	ChooseCellForCard,
	Discarding,
	Exploring,
	Suffocating,
	EnemyTurn,
}
