using UnityEngine;

/// <summary>
/// Tells whether the player's collider is inside this object's trigger; a disabled trigger sees
/// no player.
/// </summary>
public class PlayerTrigger : MonoBehaviour {
	private bool _playerIsPresent;

	public bool playerIsPresent {
		get { return _playerIsPresent && enabled; }
	}

	protected virtual void OnTriggerEnter(Collider other) {
		if (Player.instance && other == Player.instance.collider) {
			_playerIsPresent = true;
		}
	}

	protected virtual void OnTriggerExit(Collider other) {
		if (Player.instance && other == Player.instance.collider) {
			_playerIsPresent = false;
		}
	}
}
