/// <summary>
/// Which way something faces: left or right.
/// </summary>
public enum Facing {
	Left,
	Right
}
