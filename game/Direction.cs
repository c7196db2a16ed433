/*
 * Facings in turning order (a right turn is value + 1), and where a tutorial arrow points.
 */
public enum Direction
{
	Up = 1,
	Right = 2,
	Down = 3,
	Left = 4,
}

public enum ArrowDirection
{
	Up,
	Right,
	Down,
	Left,
}
