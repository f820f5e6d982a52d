/*
 * Runs an enemy that starts hidden and only lets the base sight logic run after it has appeared.
 * The first time it sees the player, it plays its appear animation under a camera cinematic aimed
 * at head. Update ends that cinematic once the animator reaches defaultStateName. Update also
 * flashes the renderers while dying, sets a random ChooseDefault value every 0.75 s, and plays a
 * 10-second warning whenever the player comes within 25 units.
 */
using UnityEngine;

public class EnemyPitRat : Enemy {
	public string appearStateName;
	public bool appeared;
	public Transform head;
	private float _musicDelay;
	private float _distanceFromPlayer;
	private float _defaultPickerCounter;
	private float _timerRoar;
	private bool _isPlayerWithinWarningRange;
	private bool _isRoar;
	public GameObject destroyObjectOnDeath;

	private float _warningRange = 25.0f;
	private float _timeDuringRoar = 10.0f;

	protected override void Start () {
		base.Start();
		currentAction = CreatureAction.Hiding;
	}

	public override void PlayerJustSighted() {
		base.PlayerJustSighted();
		if(MusicController.instance) {
			MusicController.instance.QueueMusic(MusicQueue.Combat);
		}
	}

	public override void UpdatePlayerInSight() {
		if(appeared) {
			// While the enemy is visible and the player is in sight, combat music is queued again
			// every 8 seconds.
			if(_musicDelay > 0.0f) {
				_musicDelay -= Time.deltaTime;
			} else {
				_musicDelay = 8;
				MusicController.instance.QueueMusic(MusicQueue.Combat);
			}
			base.UpdatePlayerInSight();
		} else if(currentAction == CreatureAction.Hiding) {
			animator.Play(appearStateName);
			// Leaving Hiding makes this branch run only once. appeared stays false until Update
			// sees the default state, so sight updates in between do nothing.
			currentAction = CreatureAction.None;
			_swordable.enableInteraction = true;
			MusicController.instance.QueueMusic(MusicQueue.Combat);
			MainCamera.instance.transitionMode = CameraTransitionType.Decelerating;
			MainCamera.instance.StartCinematic(head, new Vector3(3f, 3f, 0f), 0.75f, true, true, true);
		}
	}

	protected override void Update() {
		base.Update();
		if(currentAction == CreatureAction.Dying) {
			// While dying, the renderers alternate between the default and damage colors every 0.1
			// s.
			_damageFlashCounter -= Time.deltaTime;
			if(_damageFlashCounter <= 0.0f) {
				_damageFlashCounter = 0.1f;
				for(int i = 0; i < _renderers.Count; i++) {
					if(_renderers[i]) {
						if(_redFlash) {
							_renderers[i].material.color = _defaultColor;
						} else {
							_renderers[i].material.color = _damageColor;
						}
					}
				}
				_redFlash = !_redFlash;
			}
		}

		if(_defaultPickerCounter > 0) {
			_defaultPickerCounter -= Time.deltaTime;
		} else {
			_defaultPickerCounter = 0.75f;
			// Random.Range with ints excludes the maximum, so this gives 1, 2 or 3.
			animator.SetInteger("ChooseDefault", Random.Range(1, 4));
		}

		if(currentAction != CreatureAction.Hiding && !appeared) {
			if(animator.GetCurrentAnimatorStateInfo(0).IsName(defaultStateName)) {
				appeared = true;
				MainCamera.instance.EndCinematic(true);
			}
		}

		if(_isRoar) {
			UpdateTimerRoar();
		}

		_distanceFromPlayer = Vector3.Distance(transform.position, Player.instance.transform.position);
		// The warning retriggers each time the 10 s timer ends if the player is still within 25
		// units.
		if(!_isRoar && _distanceFromPlayer < _warningRange) {
			_isRoar = true;
			animator.SetTrigger("Warning");
			animator.SetBool("Idle", false);
		}

	}
	
	public override bool Die () {
		if(destroyObjectOnDeath) {
			Destroy(destroyObjectOnDeath);
		}
		MainCamera.instance.EndCinematic(true);
		return base.Die();
	}

	public override bool Hurt (float amount = 1, DamageSource damageSource = DamageSource.Generic, KnockBack knockBack = null) {
		if(damageSource == DamageSource.InkDestroy) {
			amount *= 1.0f;
		}
		if(base.Hurt(amount, damageSource, knockBack)) {
			if(damageSource == DamageSource.Sword) {
				FXManager.instance.Show(FXType.Slash, head.position, 4, Random.value > 0.5f);
			}
			return true;
		}
		return false;
	}

	public override void OnIced() {
		if(currentAction == CreatureAction.Hiding) {
			return;
		}
		base.OnIced();
	}

	public void UpdateTimerRoar() {
		_timerRoar += Time.deltaTime;
		if(_timerRoar >= _timeDuringRoar) {
			_timerRoar = 0.0f;
			_isRoar = false;
			animator.SetBool("Idle", true);
		}
	}
}
