/*
 * Runs a flame rock's attack cycle on timers in Update. The cycle goes cooldown, ready, a charge
 * started by UpdatePlayerInSight, then an attack, then cooldown again. While attacking, the rock
 * aims its trigger at the player and hurts them each frame they are inside it. Health follows the
 * InteractableDestructable that Awake expects to find, and the rock dies when that component stops
 * allowing interaction. Freezing cancels any charge or attack.
 */
using UnityEngine;

public class EnemyFlameRock : Creature {
	public FlamerockAttackTrigger attackTrigger;
	public float damage = 15f;
	[Range(0f, 1f)]
	public float direction;

	private float attackDistance = 2f;
	private float _zOffset = 1f;
	private InteractableDestructable _choppable;
	public float facingAngle;

	public bool canAttack;
	public bool charging;
	public float chargeTime = 2f;
	public float _chargeTimer;
	public bool attacking;
	public float attackTime = 5f;
	protected float _attackTimer;
	public float attackCooldown = 3f;
	protected float _attackCooldownTimer;
	protected MusicController _musicContoller;

	protected override void Awake() {
		base.Awake();
		animator = transform.GetComponentInChildren<Animator>();
		_musicContoller = MusicController.instance;
		_choppable = GetComponent<InteractableDestructable>();
		_choppable.maxHealth = (int)maxHealth;
		// Overrides inspector values for damage and chargeTime.
		damage = 30f;
		chargeTime = 2f;
	}

	protected override void Update() {
		base.Update();
		if (currentAction == CreatureAction.Dying || currentAction == CreatureAction.Dead) {
			return;
		}
		if (_choppable.enabled && !_choppable.enableInteraction) {
			Die();
			_choppable.enabled = false;
		}
		if (currentAction == CreatureAction.Frozen) {
			return;
		}
		// Health only follows the choppable downward, playing Hit on each drop.
		if (_choppable.hp < health) {
			health = _choppable.hp;
			animator.SetTrigger("Hit");
		}
		if (!canAttack) {
			if (_attackCooldownTimer > 0f) {
				_attackCooldownTimer -= Time.deltaTime;
				return;
			}
			canAttack = true;
			_attackTimer = attackTime;
			return;
		} else {
			if (charging) {
				if (_chargeTimer > 0f) {
					_chargeTimer -= Time.deltaTime;
					return;
				}
				charging = false;
				animator.SetBool("Charging", charging);
				attacking = true;
				attackTrigger.On();
				animator.SetBool("Attacking", attacking);
				return;
			} else {
				if (attacking) {
					if (_attackTimer > 0f) {
						_attackTimer -= Time.deltaTime;
					} else if (attacking) {
						attacking = false;
						canAttack = false;
						attackTrigger.Off();
						animator.SetBool("Attacking", attacking);
						_attackCooldownTimer = attackCooldown;
					}
					// Computes the angle from player to rock in the x–z plane, adjusts it for
					// mirrored scale and folds it to 0–360. It snaps to 0 or 180 when the player
					// has higher z. For a player directly lower in z with positive scale, atan2
					// gives 90, minus 180 gives −90, which folds back to 90.
					facingAngle = Mathf.Atan2(transform.position.z - Player.instance.transform.position.z, transform.position.x - Player.instance.transform.position.x) * Mathf.Rad2Deg;
					if (transform.localScale.x > 0f) {
						if (Player.instance.transform.position.z < transform.position.z) {
							facingAngle -= 180f;
						} else {
							facingAngle += 180f;
						}
					}
					if (facingAngle < 0f) {
						facingAngle = -facingAngle;
					}
					if (Player.instance.transform.position.z > transform.position.z) {
						if (facingAngle < 90f) {
							facingAngle = 0f;
						} else {
							facingAngle = 180f;
						}
					}
					animator.SetFloat("Direction", facingAngle);
					float facingRadians = facingAngle * Mathf.Deg2Rad;
					// Places the trigger on a circle of radius attackDistance around a point
					// offset 1 along local z; the 90 example lands at (0, 0, −1).
					attackTrigger.transform.localPosition = new Vector3(Mathf.Cos(facingRadians) * attackDistance, 0f, -Mathf.Sin(facingRadians) * attackDistance + _zOffset);
					if (attackTrigger.playerIsPresent) {
						Player.instance.Hurt(damage, DamageSource.FlameRock);
					}
				}
				return;
			}
		}
	}

	public override void PlayerJustSighted() {
		base.PlayerJustSighted();
		if (_musicContoller) {
			_musicContoller.QueueMusic(MusicQueue.Combat);
		}
	}

	/// <summary>
	/// Each call while ready and idle starts a charge lasting chargeTime.
	/// </summary>
	public override void UpdatePlayerInSight() {
		if (!_playerSighted) {
			_playerSighted = true;
			PlayerJustSighted();
		}
		if (canAttack && !charging && !attacking) {
			charging = true;
			_chargeTimer = chargeTime;
			animator.SetBool("Charging", charging);
		}
	}

	/// <summary>
	/// The cooldown timer is kept, so after thawing the rock becomes ready once any remaining
	/// cooldown runs out.
	/// </summary>
	public override void OnIced() {
		base.OnIced();
		canAttack = false;
		charging = false;
		animator.SetBool("Charging", charging);
		attacking = false;
		animator.SetBool("Attacking", attacking);
		if (_animatorAudio) {
			_animatorAudio.audioSource.Stop();
		}
	}
}
