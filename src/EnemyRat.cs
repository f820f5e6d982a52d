/*
 * Drives a rat enemy that dashes along the ground toward its target when its lunge trigger object
 * becomes active. It arms again once that object goes inactive or a hit lands, and a landed hit
 * also stops the dash. While not patrolling and resting in the default animator state, it waits
 * idleTime between picks of an idle animation or a random wander point. It announces its death on
 * the "rat" channel and raises its ice cube when frozen mid-lunge.
 */
using UnityEngine;

public class EnemyRat : EnemyMoving
{
	public GameObject lungeTrigger;

	public float lungeDistance = 2f;
	public float lungeTime = 0.01f;
	public float idleTime = 0.01f;
	public int idleActions;

	public bool extraVulnerableToTrees;

	bool _hasLunged;
	bool _lunging;
	float _lungeTimer;
	Vector3 _lungeVector;

	protected override void Start()
	{
		base.Start();
		damageSource = DamageSource.Rat;
		// Start overwrites the inspector values of lungeDistance and extraVulnerableToTrees, so
		// scene edits to them have no effect.
		lungeDistance = 2f;
		extraVulnerableToTrees = true;
	}

	protected override void Update()
	{
		base.Update();
		
        // Don't change position if hit
		if (currentAction != CreatureAction.Hit)
		{
			if (_lunging)
			{
				_lungeTimer -= Time.deltaTime;
				transform.position += _lungeVector * Time.deltaTime;
				_lunging = (_lungeTimer > 0f);
			}
			else if (!_hasLunged && lungeTrigger.activeInHierarchy)
			{
				_hasLunged = true;
				_lungeTimer = lungeTime;
				_lungeVector = _vectorToTarget * lungeDistance;
				// Removing the y part keeps the dash flat. The vector is a per-second velocity, so
				// the total move is about _lungeVector times lungeTime, plus a little overshoot
				// because the last frame still moves a full deltaTime.
				_lungeVector -= new Vector3(0f, _lungeVector.y, 0f);
				_lunging = true;
			}
			else if (_hasLunged && !lungeTrigger.activeInHierarchy)
			{
				_hasLunged = false;
				_lunging = false;
			}
		}
	}

	public override bool Hurt(float amount = 0.05f, DamageSource damageSource = DamageSource.Generic, KnockBack knockBack = null)
	{
		if (damageSource == DamageSource.InkDestroy && extraVulnerableToTrees)
		{
			// Trees hit this rat four times as hard: a hit of 0.05 becomes 0.2.
			amount *= 4.0f;
		}

		if (base.Hurt(amount, damageSource, knockBack))
		{
			// Lunge state resets only when the base call reports that the hit landed; if the
			// trigger is still active, the rat lunges again once it leaves the Hit action.
			_hasLunged = false;
			_lunging = false;
			_lungeTimer = 0f;
			return true;
		}
		return false;
	}

	public override bool Die()
	{
		Messenger.instance.Publish("rat", new Message(this, "killed"));
		return base.Die();
	}

	protected override void UpdateAlive()
	{
		base.UpdateAlive();

		// If we are not constantly changing patrol speed, and we are at idle position, perform an idle action.
		if (!_patroling && animator.GetCurrentAnimatorStateInfo(0).IsName(defaultStateName) && idleActions + wanderFrequency > 0)
		{
			if (_chooseBuffer > 0f)
			{
				_chooseBuffer -= Time.deltaTime;
			}
			else
			{
				ChooseNewAction();
			}
		}
	}

	public void ChooseNewAction()
	{
		_chooseBuffer = idleTime;
		// Integer Random.Range excludes the upper bound: with idleActions 2 and wanderFrequency 1,
		// results 0 and 1 pick idle animations and 2 starts a wander.
		int action = Random.Range(0, idleActions + wanderFrequency);
		if (action >= idleActions)
		{
			float patrolX = wanderPosition.x + Random.Range(-wanderRange / 2f, wanderRange / 2f);
			float patrolZ = wanderPosition.z + Random.Range(-wanderRange / 2f, wanderRange / 2f);
			targetPosition = new Vector3(patrolX, transform.position.y, patrolZ);
			currentAction = CreatureAction.Wandering;
			animator.SetBool("Moving", true);
		}
		else
		{
			animator.SetInteger("NextAction", action);
			animator.SetTrigger("ChooseState");
		}
	}

	public override void PlayerJustSighted()
	{
		base.PlayerJustSighted();
		if (FXManager.instance)
		{
			bool flipped = transform.localScale.x < 0f;
			FXManager.instance.Show(FXType.Exclamation, transform.position + new Vector3((5 * (flipped ? -1 : 1)), 3f, 0f), 3f, flipped, transform);
		}
	}

	public override void OnIced()
	{
		// A rat frozen mid-lunge gets its cube raised by 3.5; an existing cube is also pushed 0.5
		// toward negative z.
		iceCubeOffset = _lunging ? Vector3.up * 3.5f : Vector3.zero;

		if (_iceCube)
		{
			_iceCube.transform.localPosition = iceCubeOffset;
			_iceCube.transform.localPosition += new Vector3(0f, 0f, -0.5f);
		}
		
		base.OnIced();
	}
}
