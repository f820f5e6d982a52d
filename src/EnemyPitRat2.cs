/*
 * Runs a boss as a timed state machine on currentAction. It chases the player in the ground plane,
 * slams its fist when close, and after two seconds of chasing fires either an ink bolt or an ink
 * ring. Each attack returns it to Chasing. SetCurrentAction resets _actionCounter and
 * _attackSpawned and fires the matching animator trigger, while UpdateAlive advances the counter
 * and spawns each attack once at its moment. Hits tint the body by remaining health and raise
 * speed, and a successful death starts the defeat cutscene and earns an achievement.
 */
using UnityEngine;
using System.Collections;

public class EnemyPitRat2 : Enemy {
	public float speed;
	public Transform fistSlamPoint;
	public float fistSlamDamage;
	public InkSpikeRing inkRing;
	public Transform inkRingSpawn;
	public InkSpikeBolt inkBolt;
	public Transform inkBoltSpawn;
	public Cutscene defeatCutscene;
	public NPCMoodProximity moodController;

	private bool _moving;
	private float _moveDelta;
	private float _minMove;
	private float _facingDelay;
	private Vector3 _lastPosition;
	private float _actionCounter;
	private float _appearTime = 8.25f;
	private float _hitTime = 0.825f;
	private float _chaseTime = 2.0f;
	private float _attackTime = 1.5f;

	private bool _attackSpawned;
	private float _fistSlamRange;
	private bool _roared;
	private Coroutine _chasingShake;

	protected override void Start () {
		// hitAnimThreshold is set before base.Start runs, as 1/128 of maxHealth: for example, 2
		// for a maxHealth of 256.
		hitAnimThreshold = maxHealth/128f;
		base.Start();
		inkRing.gameObject.SetActive(false);
		// The slam reach is the x gap between the body and the slam point at spawn: 6 when the
		// point sits 6 units to the side.
		_fistSlamRange = Mathf.Abs((transform.position - fistSlamPoint.position).x);
		speed = 12.0f;
	}

	protected override void UpdateAlive() {
		switch(currentAction) {
		case CreatureAction.Attack1:
			_actionCounter+=Time.deltaTime;
			// _attackSpawned lets each attack fire once per state. The slam lands after 1 s and
			// hurts the player only within 5 units of the slam point, measured with the player
			// moved to the slam point's height.
			if(!_attackSpawned && _actionCounter > 1.0f) {
				_attackSpawned = true;
				MainCamera.instance.Shake(1,1);
				Vector3 playerPosition = Player.instance.transform.position;
				playerPosition.y = fistSlamPoint.position.y;
				if(Vector3.Distance(fistSlamPoint.position, playerPosition) < 5) {
					Player.instance.Hurt(fistSlamDamage, DamageSource.Generic);
				}
			}
			// Each attack lasts _attackTime (1.5 s) before chasing resumes.
			if(_actionCounter > _attackTime) {
				SetCurrentAction(CreatureAction.Chasing);
			}
			break;
		case CreatureAction.Attack2:
			_actionCounter+=Time.deltaTime;
			if(!_attackSpawned && _actionCounter > 0.45f) {
				MainCamera.instance.Shake(1,1);
				_attackSpawned = true;
				SpawnInkBolt();
			}
			if(_actionCounter > _attackTime) {
				SetCurrentAction(CreatureAction.Chasing);
			}
			break;
		case CreatureAction.Attack3:
			_actionCounter+=Time.deltaTime;
			if(!_attackSpawned && _actionCounter > 1.0f) {
				MainCamera.instance.Shake(1,1);
				_attackSpawned = true;
				SpawnInkRing();
			}
			if(_actionCounter > _attackTime) {
				SetCurrentAction(CreatureAction.Chasing);
			}
			break;
		case CreatureAction.Hit:
			_actionCounter+=Time.deltaTime;
			if(_actionCounter > _hitTime) {
				SetCurrentAction(CreatureAction.Chasing);
			}
			break;
		case CreatureAction.Chasing:
			Vector3 vectorToPlayer = Player.instance.transform.position - transform.position;
			vectorToPlayer.y = 0.0f;
			vectorToPlayer.Normalize();

			transform.position += vectorToPlayer * speed * Time.deltaTime;

			// Being within the slam reach on x and within 2 units on z triggers the slam. That
			// resets the counter, so the 2 s chase timeout below can't also fire this frame; when
			// the timeout does fire, a coin flip picks the bolt or the ring.
			if(Mathf.Abs(transform.position.x - Player.instance.transform.position.x) < _fistSlamRange && Mathf.Abs(transform.position.z - Player.instance.transform.position.z) < 2.0f) {
				SetCurrentAction(CreatureAction.Attack1);
			}

			_actionCounter += Time.deltaTime;
			if(_actionCounter > _chaseTime) {
				if(Random.value < 0.5f) {
					SetCurrentAction(CreatureAction.Attack2);
				} else {
					SetCurrentAction(CreatureAction.Attack3);
				}
			}
			break;
		// Hiding and Appearing return early, skipping the liquid check, the moving test and
		// facing.
		case CreatureAction.Hiding:
			return;
		case CreatureAction.Appearing:
			_actionCounter += Time.deltaTime;
			if(!_roared && _actionCounter >= _appearTime - 1.0f) {
				_roared = true;
				MainCamera.instance.Shake(0.5f,1);
			}
			// The shake comes 1 s before the 8.25 s appearance ends, at 7.25 s. Chasing then
			// starts and Liquids is asked to update its bounds.
			if(_actionCounter > _appearTime) {
				SetCurrentAction(CreatureAction.Chasing);
				Liquids.instance.RequestBoundsUpdate();
			}
			return;
		}
		if(checkLiquids && Liquids.instance) {
			Liquids.instance.CheckCollision(this);
		}
		_moveDelta = DrawingUtilities.DistanceSquared(_lastPosition, transform.position);
		// At speed 12 and a 0.02 s frame, the boss counts as moving only after covering more than
		// 0.12 units, half its full-speed step.
		_minMove = (speed / 2.0f) * Time.deltaTime;
		_minMove *= _minMove;
		_moving = _moveDelta > _minMove;
		animator.SetBool("Moving", _moving);
		_lastPosition = transform.position;
		SetFacing();
	}

	public void SpawnInkRing() {
		inkRing.gameObject.SetActive(true);
		inkRing.transform.position = inkRingSpawn.position;
		inkRing.Attack();
	}

	public void SpawnInkBolt() {
		inkBolt.gameObject.SetActive(true);
		inkBolt.transform.position = inkBoltSpawn.position;
		inkBolt.Attack();
	}

	public void SetFacing() {
		if(_facingDelay > 0.0f) {
			_facingDelay -= Time.deltaTime;
		} else {
			// Facing is rechecked at most every 0.5 s and mirrors the x scale toward the player's
			// side.
			_facingDelay = 0.5f;
			float d = Player.instance.transform.position.x - transform.position.x;
			if ((d > 0f && transform.localScale.x < 0f) ||(d < 0f && transform.localScale.x > 0f)) {
				Vector3 aFacing = transform.localScale;
				aFacing.x = -aFacing.x;
				transform.localScale = aFacing;
			}
		}
	}

	public override void OnIced() {
		base.OnIced();
		if(currentAction == CreatureAction.Frozen) {
			_moving = true;
			animator.SetBool("Moving", _moving);
		}
	}

	public void SetCurrentAction(CreatureAction action) {
		currentAction = action;
		// Changing actions through this method restarts the timer from zero and allows the new
		// state to spawn its attack.
		_attackSpawned = false;
		_actionCounter = 0.0f;
		switch(currentAction) {
		case CreatureAction.Attack1:
			animator.SetTrigger("Attack1");
			break;
		case CreatureAction.Attack2:
			animator.SetTrigger("Attack2");
			break;
		case CreatureAction.Attack3:
			animator.SetTrigger("Attack3");
			break;
		case CreatureAction.Hit:
			animator.SetTrigger("Hit");
			break;
		case CreatureAction.Chasing:
			// Each entry into Chasing starts a coroutine that shakes the camera every second and
			// stops once the action changes; a new entry stops the one before.
			if(_chasingShake != null) {
				StopCoroutine(_chasingShake);
			}
			_chasingShake = StartCoroutine(ChasingCameraShake());
			break;
		case CreatureAction.Appearing:
			if(moodController) {
				moodController.gameObject.SetActive(true);
			}
			animator.SetTrigger("Appear");
			break;
		}
	}

	private IEnumerator ChasingCameraShake() {
		while(currentAction == CreatureAction.Chasing) {
			MainCamera.instance.Shake(0.25f, 0.25f);
			yield return new WaitForSeconds(1.0f);
		}
	}

	public void Appear() {
		SetCurrentAction(CreatureAction.Appearing);
	}

	protected override void PlayHitAnim() {
		base.PlayHitAnim();
		// The resting color turns redder as health drops to 75, 50 and 25 percent. Each hit
		// animation raises speed by 10%, so 12 becomes 13.2 and then 14.52.
		if(health <= maxHealth * 0.25f) {
			_defaultColor = new Color(1f, 0.6f, 0.6f, 1f);
		} else if(health <= maxHealth * 0.5f) {
			_defaultColor = new Color(1f, 0.75f, 0.75f, 1f);
		} else if(health <= maxHealth * 0.75f) {
			_defaultColor = new Color(1f, 0.9f, 0.9f, 1f);
		}
		speed *= 1.1f;
	}

	public override bool Die () {
		// The mood controller, cutscene and achievement are handled only when the base Die
		// succeeds.
		if(base.Die()) {
			if(moodController) {
				moodController.gameObject.SetActive(false);
			}
			if(defeatCutscene) {
				CutsceneController.instance.StartCutscene(defeatCutscene);
			}
			AchievementService.instance.EarnAchievement(GameAchievement.BeatFirstBoss);
			return true;
		}
		return false;
	}
}
