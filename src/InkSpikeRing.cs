using UnityEngine;

/// <summary>
/// The pit rat boss's ring of ink spikes: spreads from where it is spawned, hurts the player it
/// reaches, then switches itself off.
/// </summary>
public class InkSpikeRing : MonoBehaviour {
	public float damage = 1f;
	public float speed = 15f;
	public float maxRadius = 20f;

	private float _radius;

	public void Attack() {
		_radius = 0f;
	}

	void Update() {
		_radius += speed * Time.deltaTime;
		Vector3 toPlayer = Player.instance.transform.position - transform.position;
		toPlayer.y = 0f;
		if (toPlayer.magnitude <= _radius) {
			Player.instance.Hurt(damage, DamageSource.Generic);
			gameObject.SetActive(false);
		} else if (_radius >= maxRadius) {
			gameObject.SetActive(false);
		}
	}
}
