using UnityEngine;

/// <summary>
/// Plays the level's music; enemies queue the combat music.
/// </summary>
public class MusicController : MonoBehaviour {
	public static MusicController instance;
	public MusicQueue currentMusic;

	void Awake() {
		instance = this;
	}

	public void QueueMusic(MusicQueue music) {
		currentMusic = music;
	}
}
