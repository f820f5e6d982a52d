using UnityEngine;

/// <summary>
/// Holds its object where it was when locked.
/// </summary>
public class LockPosition : MonoBehaviour {
	private bool _locked;
	private Vector3 _lockedPosition;

	public bool locked {
		get { return _locked; }
		set {
			if (value && !_locked) {
				_lockedPosition = transform.position;
			}
			_locked = value;
		}
	}

	void Update() {
		if (_locked) {
			transform.position = _lockedPosition;
		}
	}
}
