/*
 * Runs a dragon enemy that can hover above the ground. Once Descend is called or descendTrigger is
 * set, it sinks at 10 units per second to a height of 1.25 and only then enables its sight
 * trigger. After its cooldown it uses chargeSpeed while the player is sighted. It locks the
 * direction toward the player when an attack starts and dashes that way only while the bite
 * animation state plays. When death completes it removes its sight trigger, collider and
 * rigidbody, sinks if standing in water, and announces the death on the "dragon" channel.
 */
using UnityEngine;
using System.Collections;

public class EnemyRedDragon : EnemyMoving
{
	public bool descendTrigger;
	public float chargeSpeed = 24f;
	
	Vector3 _vectorOnAttack;
	AnimatorStateInfo _currentAnimationState;
	bool _attakWait;
	bool _descending;
	
	protected override void Start()
	{
		base.Start();
		chargeSpeed = 24f;
		health = 30f;
		speed = 6f;
		_originalSpeed = speed;
	}

	protected override void Update()
	{
		base.Update();

		// Speed is reset every frame, either to chargeSpeed or to the value captured in Start.
		if (_attackCooldownTimer <= 0f && _playerSighted)
		{
			speed = chargeSpeed;
		}
		else
		{
			speed = _originalSpeed;
		}
	}

	public void Descend()
	{
		_descending = true;
	}

	protected override void UpdateAlive()
	{
		if (descendTrigger)
		{
			descendTrigger = false;
			Descend();
		}

		if (_descending)
		{
			if (transform.position.y > 1.25f)
			{
				transform.position += Vector3.down * Time.deltaTime * 10f;
				// Returning here skips base.UpdateAlive, so the dragon does nothing else until it
				// lands; the clamp below removes the last step's overshoot.
				return;
			}
			else
			{
				transform.position = new Vector3(transform.position.x, 1.25f, transform.position.z);
				sightTrigger.gameObject.SetActive(true);
				_descending = false;		
			}
		}

		if (animator)
		{
			_currentAnimationState = animator.GetCurrentAnimatorStateInfo (0);
			// True whenever the bite state is not playing, which pauses the attack timer and the
			// dash.
			_attakWait = !_currentAnimationState.IsName ("Red_Dragon_CorruptedBite");
			base.UpdateAlive ();
		}
	}

	public override bool Die()
	{
		if (_shouldThaw && _iceCubeAnimator)
		{
			_iceCubeAnimator.Play("Melt");
		}
		return base.Die();
	}

	public override void UpdateAttack ()
	{
		if (_attackTimer > 0f)
		{
			if (!_attakWait)
			{
				_attackTimer -= Time.deltaTime;

				Vector3 copyOfAttackDir = _vectorOnAttack.normalized;
				transform.position += new Vector3 (copyOfAttackDir.x, 0, copyOfAttackDir.z) * speed * 4f * Time.deltaTime;

				// The timer counts down from attackDuration, so damage lands once damageOnTime
				// seconds have passed. With attackDuration 1 and damageOnTime 0.3 it fires when
				// 0.7 remains, and the cooldown starts then whether or not the player was hit.
				if (!_attacked && _attackTimer <= attackDuration - damageOnTime)
				{
					if (damageTrigger.playerIsPresent)
					{
						HitPlayer();
					}
					_attacked = true;
					_attackCooldownTimer = attackCooldown;
				}
			}
		}
		else
		{
			_vectorToTarget = Player.instance.transform.position - transform.position;
			_vectorToTarget.y = 0f;

			if (attackTrigger.playerIsPresent && _attackCooldownTimer <= 0f)
			{
				animator.SetBool("Attacking", true);
				_attackTimer = attackDuration;
                _vectorOnAttack = _vectorToTarget;
				_attacked = false;
				OnAttack();
			}
			else
			{
				animator.SetBool("Attacking", false);
			}
		}
	}

	public override void DeathComplete()
	{
		base.DeathComplete();
		if (sightTrigger)
		{
			Destroy(sightTrigger.gameObject);
		}
		if (collider)
		{
			Destroy(collider);
		}
		if (rigidbody)
		{
			Destroy(rigidbody);
		}

		if(Liquids.instance)
		{
			if(Liquids.instance.IsWater(transform.position, 0.3f))
				StartCoroutine(SinkIntoWater());
		}

		Messenger.instance.Publish("dragon", new Message(this, "killed"));
	}

	IEnumerator SinkIntoWater()
	{
		// Sinks 2 units per second for about 3 seconds, roughly 6 units, then destroys the object.
		for(float time = 0f; time < 3.0f; time += Time.deltaTime)
		{
			transform.position += Vector3.down * 2f * Time.deltaTime;
			yield return null;
		}
		
		Destroy(gameObject);
	}

	public override void PlayerJustSighted()
	{
		base.PlayerJustSighted();
		if (FXManager.instance)
		{
			bool flipped = transform.localScale.x < 0f;
			FXManager.instance.Show(FXType.Exclamation, transform.position + new Vector3((5 * (flipped ? -1 : 1)), 3f, 0f), 3f, flipped, null);
		}
	}
}
