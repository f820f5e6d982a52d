using UnityEngine;
using System.Collections;

/// <summary>
/// Shows effects; each is a blank placeholder object that removes itself after a second.
/// </summary>
public class FXManager : MonoBehaviour {
	public static FXManager instance;

	void Awake() {
		instance = this;
	}

	public void Show(FXType type, Vector3 position, float scale, bool flipped, Transform parent = null) {
		GameObject fx = new GameObject(type.ToString());
		fx.transform.parent = parent ? parent : transform;
		fx.transform.position = position;
		fx.transform.localScale = new Vector3(flipped ? -scale : scale, scale, scale);
		StartCoroutine(Remove(fx));
	}

	private IEnumerator Remove(GameObject fx) {
		yield return new WaitForSeconds(1f);
		Destroy(fx);
	}
}
