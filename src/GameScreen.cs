using UnityEngine;

/// <summary>
/// The in-game screen: its UI, and the secret stickman rewards it hands out.
/// </summary>
public class GameScreen : MonoBehaviour {
	public static GameScreen instance;
	public bool gameUIVisible = true;
	public TextAsset secretStickman;

	void Awake() {
		instance = this;
	}

	public void GiveSecretStickman(TextAsset drawing) {
		secretStickman = drawing;
	}
}
