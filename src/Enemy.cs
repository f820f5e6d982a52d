/*
 * Builds the enemy on Creature's state machine. Update counts down the attack cooldown and the red
 * hit flash before the base Update runs. UpdateAlive points _vectorToTarget at the player, and
 * while the player is in sight UpdateAttack runs timed attacks. An attack starts when the player
 * is in attackTrigger and the cooldown is over. The damage check comes damageOnTime seconds in and
 * is made against damageTrigger. Sighting the player queues combat music and can scale the sight
 * radius by sightedMod until the player is lost.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the enemies: aims at the player, attacks through attackTrigger and damageTrigger, and
/// flashes when hit.
/// </summary>
public class Enemy : Creature {
	public Vector3 targetPosition;
	public PlayerTrigger attackTrigger;
	public PlayerTrigger damageTrigger;
	public float damage = 1f;
	public DamageSource damageSource = DamageSource.Generic;
	public float attackDuration = 1f;
	public float damageOnTime = 0.5f;
	public float attackCooldown = 1f;
	public float sightedMod = 1f;
	public CreatureAttitude attidude;
	public string defaultStateName = "Idle";

	protected Vector3 _vectorToTarget;
	protected DamagePlayerTrigger _damageOnCollideTrigger;
	protected float _attackTimer;
	protected float _attackCooldownTimer;
	protected bool _attacked;
	/// <summary>
	/// Base sight radius read in Start, put back when the player leaves sight.
	/// </summary>
	protected float _sightRadius;
	protected float _chooseBuffer;
	protected Interactable _swordable;
	protected List<Renderer> _renderers;
	/// <summary>
	/// The flash ends by setting plain white, not each material's earlier colour.
	/// </summary>
	protected Color _defaultColor = new Color(1f, 1f, 1f, 1f);
	protected Color _damageColor = EpicColors.DamageRed;
	protected float _damageFlashCounter;
	protected bool _redFlash;

	protected override void Awake() {
		base.Awake();
		_damageOnCollideTrigger = GetComponentInChildren<DamagePlayerTrigger>();
		_swordable = GetComponent<Interactable>();
		_renderers = new List<Renderer>(GetComponentsInChildren<Renderer>());
	}

	protected override void Start() {
		base.Start();
		// Only a sphere sight trigger gives a radius; any other collider leaves it at 0.
		if (sightTrigger && sightTrigger.collider is SphereCollider) {
			_sightRadius = (sightTrigger.collider as SphereCollider).radius;
		}
	}

	protected override void Update() {
		// The cooldown runs down every frame, even while the player is out of sight.
		if (_attackCooldownTimer > 0f) {
			_attackCooldownTimer -= Time.deltaTime;
		}
		// The hit flash ends after a short time; a dying enemy keeps its own colours.
		if (_redFlash && currentAction != CreatureAction.Dying) {
			_damageFlashCounter -= Time.deltaTime;
			if (_damageFlashCounter <= 0f) {
				_redFlash = false;
				SetRenderersColor(_defaultColor);
			}
		}
		base.Update();
	}

	protected override void UpdateAlive() {
		// Refreshed before the sight checks, so an override may still replace it.
		_vectorToTarget = Player.instance.transform.position - transform.position;
		base.UpdateAlive();
	}

	public override void UpdatePlayerInSight() {
		base.UpdatePlayerInSight();
		UpdateAttack();
	}

	public virtual void UpdateAttack() {
		// Example: with attackDuration 1, damageOnTime 0.5 and attackCooldown 1, the damage check
		// comes 0.5 s in. The timer ends at 1 s, and the cooldown ends at 1.5 s, so the next
		// attack can start then.
		if (_attackTimer > 0f) {
			_attackTimer -= Time.deltaTime;
			// Damage is checked once, damageOnTime seconds into the attack.
			if (!_attacked && _attackTimer <= attackDuration - damageOnTime) {
				// Presence is read only at that moment, so a player who leaves before the check
				// takes no damage.
				if (damageTrigger.playerIsPresent) {
					HitPlayer();
				}
				_attacked = true;
				_attackCooldownTimer = attackCooldown;
			}
		} else if (attackTrigger.playerIsPresent && _attackCooldownTimer <= 0f) {
			// Attacking is set when an attack starts and cleared only on a frame with no attack
			// running or starting.
			animator.SetBool("Attacking", true);
			_attackTimer = attackDuration;
			_attacked = false;
			OnAttack();
		} else {
			animator.SetBool("Attacking", false);
		}
	}

	public virtual void OnAttack() {
	}

	public virtual void HitPlayer() {
		// Skips the attack timing; DamagePlayerTrigger calls this on contact.
		Player.instance.Hurt(damage, damageSource);
	}

	public override void PlayerJustSighted() {
		base.PlayerJustSighted();
		// Example: radius 8 and sightedMod 1.5 give 12 while the player is sighted, then 8 again.
		if (sightedMod != 1f) {
			(sightTrigger.collider as SphereCollider).radius = _sightRadius * sightedMod;
		}
		if (MusicController.instance) {
			MusicController.instance.QueueMusic(MusicQueue.Combat);
		}
		animator.SetBool("PlayerSighted", true);
	}

	public override void PlayerJustOutOfSight() {
		base.PlayerJustOutOfSight();
		if (sightedMod != 1f) {
			(sightTrigger.collider as SphereCollider).radius = _sightRadius;
		}
		animator.SetBool("PlayerSighted", false);
	}

	protected override void PlayHitAnim() {
		animator.SetTrigger("Hit");
		// Creature.Update turns Hit back to None when the aegis counter runs out.
		currentAction = CreatureAction.Hit;
		_redFlash = true;
		// The flash lasts 0.1 s, about six frames at 60 fps.
		_damageFlashCounter = 0.1f;
		SetRenderersColor(_damageColor);
	}

	private void SetRenderersColor(Color color) {
		for (int i = 0; i < _renderers.Count; i++) {
			// Renderers destroyed since Awake are skipped.
			if (_renderers[i]) {
				_renderers[i].material.color = color;
			}
		}
	}
}
