using UnityEngine;

/// <summary>
/// Plays the level's cutscenes.
/// </summary>
public class CutsceneController : MonoBehaviour {
	public static CutsceneController instance;
	public Cutscene currentCutscene;

	void Awake() {
		instance = this;
	}

	public void StartCutscene(Cutscene cutscene) {
		currentCutscene = cutscene;
	}
}
