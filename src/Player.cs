using UnityEngine;

/// <summary>
/// The hero. Moved by input outside these scripts; enemies read where it is and hurt it.
/// </summary>
public class Player : Creature {
	public static Player instance;
	public bool moving;

	private Vector3 _lastPosition;

	protected override void Awake() {
		instance = this;
		base.Awake();
		_lastPosition = transform.position;
	}

	protected override void Update() {
		base.Update();
		moving = transform.position != _lastPosition;
		_lastPosition = transform.position;
	}
}
