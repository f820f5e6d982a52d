using UnityEngine;

/// <summary>
/// The sketchbook UI.
/// </summary>
public class UISketchbook : MonoBehaviour {
	public static UISketchbook instance;
	public bool visible;
	public bool hidden = true;

	void Awake() {
		instance = this;
	}
}
