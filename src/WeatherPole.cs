using UnityEngine;

/// <summary>
/// The pole of the boss frog fight; once frozen, a frog's lick sticks to it.
/// </summary>
public class WeatherPole : MonoBehaviour {
	public Transform lickTarget;
	public bool frozen;

	// A frog pulled into the frozen pole breaks its ice.
	public void OnHit() {
		frozen = false;
	}
}
