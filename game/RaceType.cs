/*
 * The playable races in unlock order (Race1..Race6 follow Human); the next race is value + 1.
 */
public enum RaceType
{
	None = 0,
	Human = 1,
	Formids = 2,
	RakThun = 3,
	Yon = 4,
	Kuldas = 5,
	Therlunai = 6,
	Void = 7,
}
