/// <summary>
/// Hostile or frightened attitude, held in Enemy's attidude field.
/// </summary>
public enum CreatureAttitude {
	Hostile,
	Frightened
}
