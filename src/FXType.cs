/// <summary>
/// Effect kinds; FXManager.Show names each placeholder object after one.
/// </summary>
public enum FXType {
	Slash,
	Exclamation
}
