/*
 * Moves a rat onto an elevator: the first time its lunge trigger is active, it slides from its
 * position to the platform plus _platformOffset over lungeTime, then hands itself to the elevator
 * as newCarriedEnemy. _hasLunged is never cleared, so it lunges only once.
 */
using UnityEngine;

public class EnemyVatRat : MonoBehaviour
{
	public Elevator elevator;
	public GameObject lungeTrigger;

	public float lungeTime = 0.5f;
	public Vector3 _platformOffset = Vector3.zero;

	bool _lunging;
	float _lungeTimer;

	Vector3 _origPos;
	Vector3 _targetPos;

	bool _hasLunged;

	void Update()
	{
		if (_lunging)
		{
			if (_lungeTimer >= lungeTime)
			{
				_lunging = false;
				elevator.newCarriedEnemy = gameObject;
			}
			else
			{
				_lungeTimer += Time.deltaTime;
				transform.position = Vector3.Lerp(_origPos, _targetPos, _lungeTimer / lungeTime);
			}
		}

		if (!_hasLunged && lungeTrigger.activeInHierarchy)
			Lunge();
	}

	public void Lunge()
	{
		_hasLunged = true;

		_lunging = true;
		_lungeTimer = 0f;
		_origPos = transform.position;
		_targetPos = elevator.platform.transform.position + _platformOffset;
	}
}
