using UnityEngine;

/// <summary>
/// Attack area of a flame rock or fire column, switched on and off with its collider.
/// </summary>
public class FlamerockAttackTrigger : PlayerTrigger {
	public void On() {
		collider.enabled = true;
	}

	public void Off() {
		collider.enabled = false;
	}
}
