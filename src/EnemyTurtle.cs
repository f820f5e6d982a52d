/*
 * Drives a turtle enemy that starts hidden in its shell, where it only turns to face its target
 * and plays a warning animation when it sights the player. Hurt and Die do nothing until the child
 * ChoppableTurtleBack is dead. ShellBroken begins the appear delay, unfreezes the rigidbody, arms
 * the player damage trigger after 3 seconds and applies the post-shell attack cooldown. After that
 * the turtle chases, attacks and wanders through the base logic.
 */
using UnityEngine;

public class EnemyTurtle : EnemyMoving
{
	public float idleTimeBeforeHide = 5f;
	public float appearWait = 0.1f;
	public float shellDestroyedAttackCooldown;

	protected float _appearCounter;
	protected float _idleTime;

	protected bool _hiding;

	ChoppableTurtleBack _shell;
	DamagePlayerTrigger _damagePlayerTrigger;
	float _damageTriggerCounter;

	protected override void Start()
	{
		base.Start();

		_damagePlayerTrigger = GetComponentInChildren<DamagePlayerTrigger>();
		_damagePlayerTrigger.gameObject.SetActive (false);

		_hiding = true;
		currentAction = CreatureAction.Hiding;

		_shell = GetComponentInChildren<ChoppableTurtleBack>();
		
		// These overwrite inspector values, so idleTimeBeforeHide and speed are 1 and 20 after
		// Start.
		idleTimeBeforeHide = 1f;
		speed = 20f;
	}
	
	protected override void UpdateAlive()
	{
		if (_damageTriggerCounter > 0f)
		{
			_damageTriggerCounter -= Time.deltaTime;
			if (_damageTriggerCounter <= 0f)
			{
				_damagePlayerTrigger.gameObject.SetActive (true);
			}
		}
		if (_appearCounter > 0f)
		{
			_appearCounter -= Time.deltaTime;
			// Hiding ends only when the appear counter crosses zero, so the action goes from
			// Hiding to Appearing, then to None after appearWait seconds.
			if (_hiding && _appearCounter <= 0f)
			{
				_hiding = false;
				currentAction = CreatureAction.None;
			}
		}
		if (_hiding)
		{
			// Turns while hiding are spaced at least directionLimit seconds apart.
			if (_facingDelay > 0f)
			{
				_facingDelay -= Time.deltaTime;
			}
			else if ((_vectorToTarget.x < 0f && transform.localScale.x > 0f) || 
				     (_vectorToTarget.x > 0f && transform.localScale.x < 0f))
			{
				transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				_facingDelay = directionLimit;
			}
		}
		base.UpdateAlive();
	}
	
	public override void PlayerJustSighted()
	{
		if (_hiding) 
		{
						MusicController.instance.QueueMusic (MusicQueue.Combat);
						animator.SetTrigger ("Tell");
		} 
		else 
		{
						base.PlayerJustSighted ();
		}
	}

	public override void PlayerJustOutOfSight()
	{
		base.PlayerJustOutOfSight();
		if (currentAction == CreatureAction.Chasing)
		{
			currentAction = CreatureAction.None;
		}
	}

	public override void UpdatePlayerInSight()
	{
		if (!_playerSighted)
		{
			_playerSighted = true;
			PlayerJustSighted();
		}
		UpdateAttack();
		if (!_hiding)
		{
			currentAction = CreatureAction.Chasing;
			// The turtle walks only when no attack is running and the player is outside the attack
			// trigger.
			if (_attackTimer <= 0f && !attackTrigger.playerIsPresent)
			{
				MoveTowardTarget();
			}
		}
	}

	public override void UpdateAttack ()
	{
		// Attacks wait out the appear delay, and a new one cannot start while the shell is
		// targeted, though one already running continues.
		if (_appearCounter <= 0f && !(_shell && (_shell.targeted) && _attackTimer <= 0f))
		{
			base.UpdateAttack();
		}
	}

	public override void UpdateNoPlayerInSight()
	{
		base.UpdateNoPlayerInSight();

		if (!_hiding && currentAction == CreatureAction.None)
		{
			float patrolX = wanderPosition.x + Random.Range(-wanderRange / 2f, wanderRange / 2f);
			float patrolZ = wanderPosition.z + Random.Range(-wanderRange / 2f, wanderRange / 2f);
			targetPosition = new Vector3(patrolX, transform.position.y, patrolZ);
			currentAction = CreatureAction.Wandering;
			animator.SetBool("Moving", true);
		}
	}

	public void ShellBroken()
	{
		if (currentAction == CreatureAction.Hiding)
		{
			currentAction = CreatureAction.Appearing;
			_appearCounter = appearWait;
		}
		// A sightedMod of 1 would leave the radius unchanged, so the resize is skipped.
		if (sightTrigger && sightedMod != 1f)
		{
			(sightTrigger.collider as SphereCollider).radius = _sightRadius * sightedMod;
		}
		rigidbody.isKinematic = false;
		_damageTriggerCounter = 3f;
		attackCooldown = shellDestroyedAttackCooldown;

		_swordable.enableInteraction = true;
	}

	public override bool Hurt (float amount = 0.015f, DamageSource damageSource = DamageSource.Generic, KnockBack knockBack = null)
	{
		if (_shell.dead)
		{
			return base.Hurt(amount, damageSource, knockBack);
		}
		return false;
	}

	public override bool Die()
	{
		if (_shell.dead)
		{
			return base.Die();
		}
		return false;
	}
}
