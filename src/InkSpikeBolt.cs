using UnityEngine;

/// <summary>
/// The pit rat boss's ink bolt: flies at where the player was when fired, hurts the player it
/// reaches, then switches itself off.
/// </summary>
public class InkSpikeBolt : MonoBehaviour {
	public float damage = 1f;
	public float speed = 30f;
	public float hitDistance = 1.5f;
	public float lifeTime = 2f;

	private Vector3 _direction;
	private float _lifeCounter;

	public void Attack() {
		_direction = (Player.instance.transform.position - transform.position).normalized;
		_lifeCounter = lifeTime;
	}

	void Update() {
		_lifeCounter -= Time.deltaTime;
		transform.position += _direction * speed * Time.deltaTime;
		if (_lifeCounter <= 0f) {
			gameObject.SetActive(false);
		} else if (Vector3.Distance(transform.position, Player.instance.transform.position) < hitDistance) {
			Player.instance.Hurt(damage, DamageSource.Generic);
			gameObject.SetActive(false);
		}
	}
}
