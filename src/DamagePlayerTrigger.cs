using UnityEngine;

/// <summary>
/// Contact damage: the player entering hits the player through the enemy it belongs to.
/// </summary>
public class DamagePlayerTrigger : PlayerTrigger {
	protected override void OnTriggerEnter(Collider other) {
		base.OnTriggerEnter(other);
		if (playerIsPresent && other == Player.instance.collider) {
			GetComponentInParent<Enemy>().HitPlayer();
		}
	}
}
