/*
 * Runs a per-frame state machine on currentAction. Update counts down the aegis time and clears
 * Hit when it ends. It then branches: Dying counts up to DeathComplete, a thawing Frozen creature
 * counts down to OnThaw, and any other state except Dead runs UpdateAlive. UpdateAlive checks
 * liquids and sight, and the sight check calls PlayerJustSighted or PlayerJustOutOfSight only when
 * sight changes. Hurt, Die and OnIced are entry points for other code, and subclasses override the
 * empty virtual hooks.
 */
using UnityEngine;

/// <summary>
/// Base of every creature: health and hurt, death timer, freezing, and sight through sightTrigger.
/// </summary>
public class Creature : MonoBehaviour {
	public Animator animator;
	public float health = 1f;
	public float maxHealth = 1f;
	public CreatureAction currentAction;
	public PlayerTrigger sightTrigger;
	public bool sightBlocked;
	public bool checkLiquids;

	[Header("Hurt")]
	public float aegisTime = 1f;
	public float knockBackMultiplier = 1f;
	public float hitAnimThreshold;

	[Header("Ice")]
	public float thawTime = 5f;
	public bool hasFrozenAnimation;
	public Vector3 iceCubeOffset;
	public Vector3 iceCubeScale = Vector3.one;

	/// <summary>
	/// Remembers last frame's sight, so the just-sighted and out-of-sight hooks fire once per
	/// change.
	/// </summary>
	protected bool _playerSighted;
	protected AudioSource _audioSource;
	protected AnimatorAudio _animatorAudio;
	protected float _aegisCounter;
	/// <summary>
	/// Captured only on the first freeze, so icing an already frozen creature still thaws it back
	/// to its earlier action.
	/// </summary>
	protected CreatureAction preFreezeAction;
	protected bool _shouldThaw;
	protected float _thawCounter;
	protected GameObject _iceCube;
	protected Animator _iceCubeAnimator;

	/// <summary>
	/// Fixed one second between Die and DeathComplete, about 60 frames at 60 fps.
	/// </summary>
	private float _deathTime = 1f;
	private float _deathCounter;

	protected virtual void Awake() {
		if (!animator) {
			animator = GetComponentInChildren<Animator>();
		}
		_audioSource = GetComponent<AudioSource>();
		_animatorAudio = GetComponentInChildren<AnimatorAudio>();
		health = maxHealth;
	}

	protected virtual void Start() {
	}

	protected virtual void Update() {
		// Hit ends once the aegis time after the hit runs out.
		if (_aegisCounter > 0f) {
			_aegisCounter -= Time.deltaTime;
			// Only a Hit that is still current goes back to None, so an action set in the meantime
			// is kept.
			if (_aegisCounter <= 0f && currentAction == CreatureAction.Hit) {
				currentAction = CreatureAction.None;
			}
		}
		if (currentAction == CreatureAction.Dying) {
			_deathCounter += Time.deltaTime;
			if (_deathCounter >= _deathTime) {
				DeathComplete();
			}
		} else if (currentAction == CreatureAction.Frozen && _shouldThaw) {
			_thawCounter -= Time.deltaTime;
			if (_thawCounter <= 0f) {
				_shouldThaw = false;
				OnThaw();
			}
		} else if (currentAction != CreatureAction.Dead) {
			UpdateAlive();
		}
	}

	protected virtual void UpdateAlive() {
		if (checkLiquids && Liquids.instance) {
			Liquids.instance.CheckCollision(this);
		}
		if (sightTrigger && sightTrigger.playerIsPresent && !sightBlocked) {
			UpdatePlayerInSight();
		} else {
			if (_playerSighted) {
				_playerSighted = false;
				PlayerJustOutOfSight();
			}
			UpdateNoPlayerInSight();
		}
	}

	public virtual void UpdatePlayerInSight() {
		if (!_playerSighted) {
			_playerSighted = true;
			PlayerJustSighted();
		}
	}

	public virtual void UpdateNoPlayerInSight() {
	}

	public virtual void PlayerJustSighted() {
	}

	public virtual void PlayerJustOutOfSight() {
	}

	public virtual bool Hurt(float amount, DamageSource damageSource, KnockBack knockBack = null) {
		// No damage while dying or inside the aegis time after the last hit.
		if (currentAction == CreatureAction.Dying || currentAction == CreatureAction.Dead || _aegisCounter > 0f) {
			return false;
		}
		// Health is not clamped: at 3 health a hit of 5 leaves -2 and calls Die.
		health -= amount;
		// With aegisTime 1, a second hit within one second returns false and deals nothing.
		_aegisCounter = aegisTime;
		if (knockBack != null) {
			transform.position += knockBack.force * knockBackMultiplier;
		}
		if (health <= 0f) {
			Die();
		} else if (amount >= hitAnimThreshold) {
			PlayHitAnim();
		}
		return true;
	}

	protected virtual void PlayHitAnim() {
	}

	public virtual bool Die() {
		if (currentAction == CreatureAction.Dying || currentAction == CreatureAction.Dead) {
			return false;
		}
		currentAction = CreatureAction.Dying;
		_deathCounter = 0f;
		return true;
	}

	public virtual void DeathComplete() {
		currentAction = CreatureAction.Dead;
	}

	public virtual void OnIced() {
		if (currentAction == CreatureAction.Dying || currentAction == CreatureAction.Dead) {
			return;
		}
		// Each call restarts the thaw timer, but only the first call stores the earlier action and
		// adds the ice cube.
		animator.SetBool("Ice", true);
		if (thawTime > 0f) {
			_shouldThaw = true;
			_thawCounter = thawTime;
		}
		if (currentAction != CreatureAction.Frozen) {
			preFreezeAction = currentAction;
			if (hasFrozenAnimation) {
				animator.SetTrigger("Freeze");
			} else {
				// Without a freeze animation the animator stops, and OnThaw turns it back on.
				animator.enabled = false;
			}
			_iceCube = new GameObject("IceCube");
			_iceCube.transform.parent = transform;
			_iceCube.transform.localPosition = iceCubeOffset;
			_iceCube.transform.localScale = iceCubeScale;
			_iceCubeAnimator = _iceCube.AddComponent<Animator>();
		}
		currentAction = CreatureAction.Frozen;
	}

	protected virtual void OnThaw() {
		currentAction = preFreezeAction;
		animator.SetBool("Ice", false);
		animator.enabled = true;
		if (_iceCube) {
			_iceCubeAnimator.Play("Melt");
			Destroy(_iceCube);
		}
	}

	public virtual void OnWater() {
	}
}
