using UnityEngine;

/// <summary>
/// An elevator; an enemy handed over in newCarriedEnemy rides on its platform.
/// </summary>
public class Elevator : MonoBehaviour {
	public GameObject platform;
	public GameObject newCarriedEnemy;

	void Update() {
		if (newCarriedEnemy) {
			newCarriedEnemy.transform.parent = platform.transform;
			newCarriedEnemy = null;
		}
	}
}
