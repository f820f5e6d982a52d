/// <summary>
/// Egg state; EggDrawing.Eat sets Eatting while the egg moves to a mouth.
/// </summary>
public enum EggState {
	None,
	Eatting,
	Rotting
}
