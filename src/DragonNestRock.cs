using UnityEngine;
using System.Collections;

/// <summary>
/// A dragon nest on the goblin king's rock; the king's arm breaks it.
/// </summary>
public class DragonNestRock : MonoBehaviour {
	public bool broken;

	public IEnumerator Break() {
		broken = true;
		yield break;
	}
}
