using UnityEngine;
using System.Collections;

/// <summary>
/// A drawn egg; a snake may eat it when it lies outside a nest.
/// </summary>
public class EggDrawing : MonoBehaviour {
	public bool inNest;
	public bool inFullNest;
	public bool inSnakeZone;
	public EggState state;

	public void Eat(Vector3 mouth, float moveTime, float destroyTime) {
		state = EggState.Eatting;
		StartCoroutine(MoveToMouth(mouth, moveTime, destroyTime));
	}

	private IEnumerator MoveToMouth(Vector3 mouth, float moveTime, float destroyTime) {
		Vector3 start = transform.position;
		for (float time = 0f; time < moveTime; time += Time.deltaTime) {
			transform.position = Vector3.Lerp(start, mouth, time / moveTime);
			yield return null;
		}
		transform.position = mouth;
		yield return new WaitForSeconds(destroyTime);
		Destroy(gameObject);
	}
}
