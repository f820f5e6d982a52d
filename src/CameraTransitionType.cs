/// <summary>
/// How MainCamera eases toward a cinematic target: linearly, or slowing near the end.
/// </summary>
public enum CameraTransitionType {
	None,
	Decelerating
}
