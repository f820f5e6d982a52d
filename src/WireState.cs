/// <summary>
/// Whether an enemy has crossed a WireDrawing's wire.
/// </summary>
public enum WireState {
	None,
	Crossed
}
