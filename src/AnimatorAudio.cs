using UnityEngine;

/// <summary>
/// Audio played by animation events.
/// </summary>
public class AnimatorAudio : MonoBehaviour {
	public AudioSource audioSource;
}
