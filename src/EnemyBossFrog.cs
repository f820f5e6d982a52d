/*
 * Drives a boss frog enemy as a timed state machine keyed on currentAction. SetCurrentAction
 * resets shared flags and sets up each state's timers and targets. UpdateAlive advances the active
 * state each frame once the _delayCounter gate has run out, and ApplyNextAction switches to
 * whatever SetNextAction queued. States cover hopping toward the player, leaping back home with a
 * warning pause, licking with a hand-positioned tongue, and being pulled onto a frozen weather
 * pole, which ends in death. Shadow fading and facing run every frame, and freezing, thawing and
 * death report to an optional BossFrogController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyBossFrog : Enemy {
	public Renderer tongueTip;
	public Renderer tongueAnchor;
	public Transform tongueAnchorPos;
	public WeatherPole weatherPole;
	public Renderer shadow;
	public AudioClip fallSound;
	public float speed;
	public BossFrogController bossFrogController;
	public float hopCycleTime = 4f;

	private float _shadowY;
	private Vector3 _shadowScale;
	private float _shadowBaseDist;
	private float _lastDistDelta;
	private float _delayCounter;
	private float _delayTime;
	private float _hopCycleCounter;
	private Vector3 _hopStart;
	private Vector3 _hopEnd;
	/// <summary>
	/// Length of the moving part of each hop cycle in seconds; it also scales speed into hop
	/// length, 30 × 0.58333 ≈ 17.5 units.
	/// </summary>
	private float _hopPursueTime = 0.58333f;
	/// <summary>
	/// Seconds at the start of each hop during which the frog stays put before moving along the
	/// arc.
	/// </summary>
	private float _hopWarmUp = 0.08333f;
	private float _leapCounter;
	private float _leapTime = 2.5f;
	private bool _leaping;
	private bool _landing;
	private float _warningTime;
	private float _warningCounter;
	private bool _needWarning;
	private float _lickCounter;
	private float _lickTime = 0.85f;
	private Vector3 _lickStart;
	private Vector3 _lickTarget;
	private bool _targetWeatherPole;
	/// <summary>
	/// The lick target is always this many units from the tongue's start along the aim direction,
	/// whatever the real distance to the aim point.
	/// </summary>
	private float _lickMaxDistance = 20f;
	private Vector3 _leapStart;
	private Vector3 _originalPosition;
	private Vector3 _leapMid;
	private bool _fallSoundPlayed;
	private Vector3 _tongueTipOriginalLocal;
	private float _stuckDelayTime;
	private float _stuckDelayCounter;
	/// <summary>
	/// Queued by SetNextAction and not cleared when applied, so after it is applied it matches
	/// currentAction and ApplyNextAction does nothing until something else is queued.
	/// </summary>
	private CreatureAction _nextAction;
	private float _nextActionValue;
	private bool _animSet;
	private float _appearTime;

	public List<Transform> pattern1Points;
	public Renderer renderer;

	/// <summary>
	/// speed is forced to 30 here, overriding any inspector value. The resting position and the
	/// vertical gap to the shadow are recorded as baselines for landing and shadow fading.
	/// </summary>
	protected override void Awake() {
		speed = 30f;
		base.Awake();
		renderer = GetComponent<Renderer>();
		_originalPosition = transform.position;
		// The shadow starts fully transparent; GroundShadow only gives it alpha once the frog
		// rises above its resting height.
		shadow.material.color = new Color(0f, 0f, 0f, 0f);
		_shadowY = shadow.transform.position.y;
		_shadowScale = shadow.transform.localScale;
		_shadowBaseDist = Mathf.Abs(transform.position.y - shadow.transform.position.y);
		_tongueTipOriginalLocal = tongueTip.transform.localPosition;
		// Takes the shadow out of the inherited _renderers list, so whatever the base class does
		// with that list does not reach it.
		_renderers.Remove(shadow);
	}

	protected override void UpdateAlive() {
		if (checkLiquids && Liquids.instance) {
			Liquids.instance.CheckCollision(this);
		}
		// Every SetCurrentAction resets _delayCounter, so a new state does nothing until its
		// _delayTime has passed; shadow and facing still update below.
		if (_delayCounter < _delayTime) {
			_delayCounter += Time.deltaTime;
		} else {
			switch (currentAction) {
				case CreatureAction.Patroling:
					break;
				case CreatureAction.Guarding:
					break;
				case CreatureAction.Transforming:
					break;
				case CreatureAction.Frozen:
					break;
				case CreatureAction.None:
					if (_nextAction != CreatureAction.None) {
						ApplyNextAction();
					}
					break;
				case CreatureAction.Chasing:
					_hopCycleCounter += Time.deltaTime;
					// After _hopWarmUp the frog moves from _hopStart to _hopEnd on a sine arc
					// peaking 5 units up. Counter 0.33333 gives progress (0.33333 − 0.08333) / 0.5
					// = 0.5, the top of the arc.
					if (_hopCycleCounter < _hopPursueTime) {
						if (!_animSet) {
							_animSet = true;
							animator.SetTrigger("Hop");
							collider.enabled = false;
						}
						if (_hopCycleCounter > _hopWarmUp) {
							float hopProgress = (_hopCycleCounter - _hopWarmUp) / (_hopPursueTime - _hopWarmUp);
							Vector3 hopPosition = Vector3.Lerp(_hopStart, _hopEnd, hopProgress);
							hopPosition.y += Mathf.Sin(hopProgress * Mathf.PI) * 5f;
							transform.position = hopPosition;
						}
					} else {
						// Between hops the frog is pinned to resting height and a queued action
						// takes priority. ApplyNextAction returns false when the queued action is
						// already Chasing, so the frog waits until hopCycleTime, then aims a new
						// hop at the player.
						Vector3 position = transform.position;
						position.y = _originalPosition.y;
						transform.position = position;
						if (!ApplyNextAction()) {
							if (!collider.enabled) {
								collider.enabled = true;
							}
							if (_hopCycleCounter >= hopCycleTime) {
								SetupHop();
							}
						}
					}
					break;
				case CreatureAction.Appearing: {
						_leapCounter += Time.deltaTime;
						// Drops from wherever Hiding left it back to the resting position over
						// _appearTime seconds, with the fall sound on the first frame.
						transform.position = Vector3.Lerp(_leapStart, _originalPosition, _leapCounter / _appearTime);
						if (!_fallSoundPlayed) {
							_fallSoundPlayed = true;
							_audioSource.PlayOneShot(fallSound);
						}
						if (_leapCounter > _appearTime - 0.4f && !_landing) {
							_landing = true;
							animator.SetTrigger("Land");
						}
						if (_leapCounter > _appearTime) {
							animator.SetTrigger("Tell");
							// After touchdown the frog idles for 3 seconds before a queued action
							// can apply.
							SetCurrentAction(CreatureAction.None, 3f);
						}
						break;
					}
				case CreatureAction.Special1:
				case CreatureAction.Special2:
					if (!_animSet) {
						animator.SetTrigger("Leap");
						_animSet = true;
					}
					// With the default 2.5 s, the frog rises for 1.1 s (44%) to _leapMid, then
					// falls for 1.4 s to _originalPosition. It re-enables its collider and
					// triggers Land at 2.1 s.
					if (_leaping) {
						_leapCounter += Time.deltaTime;
						float riseTime = _leapTime * 0.44f;
						if (_leapCounter < riseTime) {
							transform.position = Vector3.Lerp(_leapStart, _leapMid, _leapCounter / riseTime);
						} else {
							if (!_fallSoundPlayed) {
								_fallSoundPlayed = true;
								_audioSource.PlayOneShot(fallSound);
							}
							transform.position = Vector3.Lerp(_leapMid, _originalPosition, (_leapCounter - riseTime) / (_leapTime - riseTime));
							if (_leapCounter > _leapTime - 0.4f && !_landing) {
								_landing = true;
								collider.enabled = true;
								animator.SetTrigger("Land");
							}
						}
						if (_leapCounter > _leapTime) {
							Vector3 landedPosition = transform.position;
							landedPosition.y = _originalPosition.y;
							transform.position = landedPosition;
							// Clearing _leaping hands this state to its warning phase on the next
							// frame.
							_leaping = false;
							_landing = false;
						}
					} else if (_needWarning) {
						// The warning lasts _warningTime, the value given to SetCurrentAction. In
						// its last second Special1 checks whether the player is within 7.5 units
						// of the pole; once true, the flag carries into Attack1.
						_warningCounter += Time.deltaTime;
						if (_warningCounter > _warningTime - 1f) {
							if (!_targetWeatherPole && currentAction == CreatureAction.Special1) {
								_targetWeatherPole = (Vector3.Distance(Player.instance.transform.position, weatherPole.transform.position) < 7.5f);
							}
							if (_warningCounter > _warningTime) {
								_needWarning = false;
								animator.SetTrigger("Tell");
								// Only Special1 queues a lick; Special2 goes on to whatever was
								// queued from outside.
								if (currentAction == CreatureAction.Special1) {
									SetNextAction(CreatureAction.Attack1, 0f);
								}
							}
						}
					} else if (!_shouldThaw) {
						// Once the warning ends, the queued action applies on a later frame unless
						// a thaw is pending.
						ApplyNextAction();
					}
					break;
				case CreatureAction.Special3: {
						// The frog is pulled to the pole's lick target at 20 units per second with
						// the tongue pinned to it. Within 0.25 units the pole is hit and the frog
						// dies. IsDisabled counts this state, so SetCurrentAction ignores every
						// request meanwhile.
						transform.position = Vector3.MoveTowards(transform.position, weatherPole.lickTarget.position, 20f * Time.deltaTime);
						tongueTip.transform.position = weatherPole.lickTarget.position;
						tongueAnchor.transform.position = tongueAnchorPos.position;
						if (Vector3.Distance(transform.position, weatherPole.lickTarget.position) < 0.25f) {
							weatherPole.OnHit();
							tongueTip.enabled = false;
							tongueAnchor.enabled = false;
							Die();
						}
						break;
					}
				case CreatureAction.Attack1:
					animator.SetBool("Attacking", true);
					if (!tongueTip.enabled) {
						tongueTip.enabled = true;
					}
					if (!tongueAnchor.enabled) {
						tongueAnchor.enabled = true;
					}
					tongueAnchor.transform.position = tongueAnchorPos.position;
					_lickCounter += Time.deltaTime;
					// The tip travels to _lickTarget in the first half of _lickTime (0.425 s of
					// 0.85) and returns in the second half. The tongue is hidden once the tip is
					// within 1 unit of its start.
					float halfLickTime = _lickTime / 2f;
					if (_lickCounter < halfLickTime) {
						tongueTip.transform.position = Vector3.Lerp(_lickStart, _lickTarget, _lickCounter / halfLickTime);
					} else {
						tongueTip.transform.position = Vector3.Lerp(_lickTarget, _lickStart, (_lickCounter - halfLickTime) / halfLickTime);
						if ((tongueTip.transform.position - _lickStart).sqrMagnitude < 1f) {
							tongueAnchor.enabled = false;
							tongueTip.enabled = false;
						}
					}
					// On a pole-aimed lick, reaching a frozen pole's lick target within 1 unit
					// sticks the frog to it.
					if (_targetWeatherPole && weatherPole.frozen && Vector3.Distance(tongueTip.transform.position, weatherPole.lickTarget.position) < 1f) {
						SetCurrentAction(CreatureAction.Special3, 0f);
					}
					// When the lick ends with nothing new queued, the frog goes idle by writing
					// the fields directly, skipping SetCurrentAction's resets and delay.
					if (_lickCounter > _lickTime && !ApplyNextAction()) {
						animator.SetBool("Attacking", false);
						_nextAction = CreatureAction.None;
						currentAction = CreatureAction.None;
					}
					break;
				default:
					break;
			}
		}
		GroundShadow();
		SetFacing();
	}

	/// <summary>
	/// Treats the sign of localScale.x as facing and flips it toward the player, or toward the pole
	/// while stuck to it. A target at exactly the same x leaves the scale unchanged.
	/// </summary>
	public void SetFacing() {
		float xToTarget;
		if (currentAction == CreatureAction.Special3) {
			xToTarget = weatherPole.transform.position.x - transform.position.x;
		} else {
			xToTarget = Player.instance.transform.position.x - transform.position.x;
		}
		if ((xToTarget > 0f && transform.localScale.x < 0f) || (xToTarget < 0f && transform.localScale.x > 0f)) {
			Vector3 localScale = transform.localScale;
			localScale.x = -localScale.x;
			transform.localScale = localScale;
		}
	}

	public void SetNextAction(CreatureAction action, float value = 0f) {
		_nextAction = action;
		_nextActionValue = value;
	}

	/// <summary>
	/// Returns true only when the state actually changes. It refuses while frozen, and a queued
	/// action equal to currentAction does nothing.
	/// </summary>
	public bool ApplyNextAction() {
		if (currentAction == CreatureAction.Frozen) {
			return false;
		}
		if (_nextAction != currentAction) {
			SetCurrentAction(_nextAction, _nextActionValue);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ignored while dying, dead or stuck to the pole. The meaning of value depends on the action:
	/// delay for None and Chasing, fall time for Appearing, and warning length for Special1 and
	/// Special2.
	/// </summary>
	public void SetCurrentAction(CreatureAction action, float value = 0f) {
		if (IsDisabled()) {
			return;
		}
		tongueAnchor.enabled = false;
		tongueTip.enabled = false;
		_animSet = false;
		// Keeps _targetWeatherPole for Attack1, so a pole check made during a Special1 warning
		// still applies to the lick.
		if (action != CreatureAction.Attack1) {
			_targetWeatherPole = false;
		}
		_landing = false;
		currentAction = action;
		_delayCounter = 0f;
		_fallSoundPlayed = false;
		animator.SetBool("Attacking", false);
		switch (currentAction) {
			case CreatureAction.None:
				_delayTime = value;
				break;
			case CreatureAction.Chasing:
				_delayTime = value;
				SetupHop();
				break;
			case CreatureAction.Hiding:
				// Parks the frog 50 units above its current spot; Appearing later lerps it back
				// down from there.
				transform.position = new Vector3(transform.position.x, transform.position.y + 50f, transform.position.z);
				break;
			case CreatureAction.Appearing:
				collider.enabled = false;
				animator.SetTrigger("Leap");
				_animSet = true;
				_leapCounter = 0f;
				_leapStart = transform.position;
				_appearTime = value;
				break;
			case CreatureAction.Special1:
			case CreatureAction.Special2:
				collider.enabled = false;
				_delayTime = 0.5f;
				_leapCounter = 0f;
				_leaping = true;
				_leapStart = transform.position;
				// The leap apex is 75% of the way from the current spot to _originalPosition and
				// 50 units up.
				_leapMid = Vector3.Lerp(_leapStart, _originalPosition, 0.75f);
				_leapMid.y += 50f;
				_warningCounter = 0f;
				_warningTime = value;
				_needWarning = true;
				break;
			case CreatureAction.Special3:
				_delayTime = 0.25f;
				animator.SetTrigger("Stuck");
				animator.SetBool("OnPole", true);
				_animSet = true;
				tongueAnchor.enabled = true;
				tongueTip.enabled = true;
				break;
			case CreatureAction.Attack1:
				_delayTime = 0.25f;
				_lickStart = tongueTip.transform.position;
				Vector3 position = Player.instance.transform.position;
				// A player within 8 units of the pole redirects the lick to the pole's lick
				// target.
				if (Vector3.Distance(position, weatherPole.transform.position) < 8f) {
					position = weatherPole.lickTarget.position;
					_targetWeatherPole = true;
				}
				_lickTarget = _lickStart + (position - _lickStart).normalized * _lickMaxDistance;
				_lickCounter = 0f;
				break;
		}
	}

	/// <summary>
	/// Aims a flat hop of speed × _hopPursueTime toward the player. A landing point within 2.5
	/// units of the pole, measured at hop height, is pushed a further 2.5 units away. Clearing
	/// _animSet makes the next Chasing frame retrigger Hop.
	/// </summary>
	public void SetupHop() {
		_hopCycleCounter = 0f;
		_hopStart = transform.position;
		_hopEnd = _hopStart + (Player.instance.transform.position - _hopStart).normalized * (speed * _hopPursueTime);
		_hopEnd.y = _hopStart.y;
		Vector3 position = weatherPole.transform.position;
		position.y = _hopStart.y;
		if (Vector3.Distance(_hopEnd, position) < 2.5f) {
			_hopEnd += (position - _hopEnd).normalized * -2.5f;
			_hopEnd.y = _hopStart.y;
		}
		_animSet = false;
	}

	/// <summary>
	/// Pins the shadow to its starting height and fades and shrinks it with the frog's extra
	/// height. Alpha is extra/4 clamped to 0–0.125, reaching full strength at 0.5 units up. Scale
	/// is 1 − extra/20, so 0.5 at 10 units and 0 at 20 or more, and the shadow vanishes near a
	/// leap's apex.
	/// </summary>
	public void GroundShadow() {
		Vector3 position = shadow.transform.position;
		position.y = _shadowY;
		shadow.transform.position = position;
		float height = Mathf.Abs(transform.position.y - shadow.transform.position.y);
		float alpha = Mathf.Clamp((height - _shadowBaseDist) / 4f, 0f, 0.125f);
		if (alpha != _lastDistDelta) {
			shadow.material.color = new Color(0f, 0f, 0f, alpha);
		}
		float scale = Mathf.Clamp(1f - Mathf.Abs(height - _shadowBaseDist) / 20f, 0f, 1f);
		shadow.transform.localScale = _shadowScale * scale;
		_lastDistDelta = alpha;
	}

	public bool IsDisabled() {
		return currentAction == CreatureAction.Dying || currentAction == CreatureAction.Dead || currentAction == CreatureAction.Special3;
	}

	/// <summary>
	/// Hides and resets the tongue, then queues the action held before freezing, but an interrupted
	/// lick becomes None. Contact damage stays off until OnThaw's coroutine turns it back on.
	/// </summary>
	public override void OnIced() {
		base.OnIced();
		tongueAnchor.enabled = false;
		tongueTip.enabled = false;
		tongueTip.transform.localPosition = _tongueTipOriginalLocal;
		if (preFreezeAction == CreatureAction.Attack1) {
			_nextAction = CreatureAction.None;
		} else {
			_nextAction = preFreezeAction;
		}
		preFreezeAction = CreatureAction.None;
		_damageOnCollideTrigger.collider.enabled = false;
		if (bossFrogController) {
			bossFrogController.SkipToLeap();
		}
	}

	/// <summary>
	/// The AI delay and the damage trigger both wait 1.334 s, so the frog resumes acting and
	/// hurting together.
	/// </summary>
	protected override void OnThaw() {
		base.OnThaw();
		StartCoroutine(WaitEnableDamageTrigger());
		_delayTime = 1.334f;
		_delayCounter = 0f;
	}

	private IEnumerator WaitEnableDamageTrigger() {
		yield return new WaitForSeconds(1.334f);
		_damageOnCollideTrigger.collider.enabled = true;
	}

	public override void DeathComplete() {
		base.DeathComplete();
		if (bossFrogController) {
			bossFrogController.RemoveDeadFrogs();
		}
	}
}
