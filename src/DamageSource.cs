/// <summary>
/// What caused a hit, passed to Hurt together with the amount.
/// </summary>
public enum DamageSource {
	Unknown,
	Generic,
	FlameRock,
	InkDestroy,
	Sword,
	Rat
}
