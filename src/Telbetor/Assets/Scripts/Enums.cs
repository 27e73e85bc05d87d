/// <summary>
/// Shared enums: wagon travel direction, rail piece kinds, compass directions and tradeable
/// resource kinds.
/// </summary>
public enum WagonDirection{
	TopRight,
	BottomLeft
}

public enum RailsTypes{
	H,
	V,
	Q1,
	Q2,
	Q3,
	Q4
}

enum Directions{
	Up,
	Right,
	Down,
	Left
}	

public enum ResourcesTypes{
	Coal,
	Drugs,
	Food,
	Luxuries,
	Ammo,
	}
