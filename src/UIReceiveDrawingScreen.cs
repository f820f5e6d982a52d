using UnityEngine;

/// <summary>
/// The screen shown while a drawing is received.
/// </summary>
public class UIReceiveDrawingScreen : MonoBehaviour {
	public static UIReceiveDrawingScreen instance;
	public bool visible;

	void Awake() {
		instance = this;
	}
}
