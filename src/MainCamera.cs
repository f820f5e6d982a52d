/*
 * Rebuilds the camera position every Update from the rest position taken in Awake. While a
 * cinematic target is set, it lerps toward target plus offset over the transition time. Random
 * shake is added on top. Any position set elsewhere is overwritten the next frame.
 */
using UnityEngine;

/// <summary>
/// The game camera: shakes, and turns to a target for a cinematic.
/// </summary>
public class MainCamera : MonoBehaviour {
	public static MainCamera instance;
	public CameraTransitionType transitionMode;
	public bool inCutscene;

	private Transform _cinematicTarget;
	private Vector3 _cinematicOffset;
	private float _transitionTime;
	private float _transitionCounter;
	private Vector3 _restPosition;
	private float _shakeAmount;
	private float _shakeCounter;

	void Awake() {
		instance = this;
		_restPosition = transform.position;
	}

	void Update() {
		Vector3 position = _restPosition;
		if (_cinematicTarget) {
			_transitionCounter += Time.deltaTime;
			float t = Mathf.Clamp(_transitionCounter / _transitionTime, 0f, 1f);
			if (transitionMode == CameraTransitionType.Decelerating) {
				// Decelerating example: halfway, t 0.5 becomes 0.75.
				t = 1f - (1f - t) * (1f - t);
			}
			position = Vector3.Lerp(_restPosition, _cinematicTarget.position + _cinematicOffset, t);
		}
		if (_shakeCounter > 0f) {
			_shakeCounter -= Time.deltaTime;
			// Each frame picks a new offset of up to the shake amount on x and y until the counter
			// runs out.
			position += new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * _shakeAmount;
		}
		transform.position = position;
	}

	public void StartCinematic(Transform target, Vector3 offset, float time, bool lockX, bool lockY, bool lockZ) {
		_cinematicTarget = target;
		_cinematicOffset = offset;
		_transitionTime = time;
		_transitionCounter = 0f;
		inCutscene = true;
	}

	public void EndCinematic(bool immediate) {
		// With no target, the next Update puts the camera straight back at its rest position.
		_cinematicTarget = null;
		inCutscene = false;
	}

	public void Shake(float amount, float time) {
		_shakeAmount = amount;
		_shakeCounter = time;
	}
}
