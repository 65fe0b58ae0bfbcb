/// <summary>
/// Kinds of shared game objects; the spawn and snapshot code branch on these values.
/// </summary>
public enum ObjectType {
	Character = 0,
	EVA = 1,
	LargeSpaceShip = 2,
	SmallSpaceShip = 3
}
