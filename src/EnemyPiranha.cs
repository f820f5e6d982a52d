/*
 * Drives a fish that circles one of two anchor transforms in targets. While the player is in
 * sight, it leaps in an arc to the other anchor, and once ice claims it, it sinks away. point (0
 * or 1) selects the current anchor, circlePos holds the angle around it, and jumping switches
 * UpdateSwimming between circling and UpdateJump. OnIced switches it to the sink path, a "piranha"
 * message reading "kill" triggers OnIced, and OnDestroy drops the subscription.
 */
using UnityEngine;
using System.Collections;

public class EnemyPiranha : Enemy {
	public Transform[] targets;
	public float circlePos;
	public float circleDist = 3f;
	public float speed = 1f;
	
	public float jumpHeight = 10f;
	public float jumpSpeed = 1f;
	
	public int point;
	
	public bool jumping;
	public bool jumpTrigger;
	
	private Vector3 _startPos;
	private Vector3 _endPos;
	
	private float jumpProgress;
	private float sinkProgress;
	private float _sinkSpeed = 0.25f;
	
	public bool isDead;
	public bool swapDirection;

	private bool _pointIsIce;
	private Facing _facing;
	private bool _iced;

	private float _iceTimer;
	
	protected override void Start() {
		base.Start();
		Messenger.instance.Subscribe("piranha", OnPiranhaMessage);
	}
	
	public override void UpdateNoPlayerInSight() {
		base.UpdateNoPlayerInSight();
		UpdateSwimming();
	}
	
	void UpdateSwimming () {
		Vector3 spos = transform.position;
		animator.SetBool("Attacking", jumping);
		if (jumping) {
			UpdateJump();
		} else {
			if (_iced) {
				sinkProgress += Time.deltaTime * _sinkSpeed;
				transform.position = Vector3.Lerp(_startPos, _endPos, sinkProgress);
				// At _sinkSpeed 0.25, the lerp from the start height down to y -4 takes four
				// seconds, after which the parent object is destroyed.
				if (sinkProgress >= 1f) {
					Destroy(transform.parent.gameObject);
				}
			} else {
				base.UpdateNoPlayerInSight();
				// circlePos counts whole laps because it is scaled by 360 degrees below. The
				// factor (-1 + 2·point) is -1 around anchor 0 and +1 around anchor 1, so the
				// circling direction flips with the anchor, and swapDirection flips it again.
				circlePos += Time.deltaTime * speed * (-1f + (2f * point)) * (swapDirection ? -1f : 1f);

				transform.position = targets[point].position + Quaternion.Euler(0f, circlePos*360f, 0f) * Vector3.forward*circleDist;

				// Ice turning.
				if(_iceTimer > 0) {
					// Reaching ice reverses the circle and starts a 0.5 s grace period. If the
					// fish is still over ice when that period expires, it becomes iced.
					_iceTimer -= Time.deltaTime;
					if(_iceTimer <= 0.0f && Liquids.instance.IsIce(transform.position, 0.3f)) {
						OnIced();
					}
				} else {
					if(Liquids.instance.IsIce(transform.position, 0.3f)) {
						swapDirection = !swapDirection;
						_iceTimer = 0.5f;
					}
				}
			}
		}

		if(currentAction != CreatureAction.Dying && !_iced) {
			Vector3 dir = transform.position-spos;
			if (dir != Vector3.zero) {
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir), 0.2f);
			}
		
			// When the sign of horizontal motion differs from the animator's z scale, the animator
			// is mirrored on z. Mathf.Sign gives 1 for no motion, so a still fish is treated as
			// facing right.
			float nFacing = Mathf.Sign(transform.position.x - spos.x);
			if (nFacing != Mathf.Sign(animator.transform.localScale.z)) {
				Vector3 aFacing = animator.transform.localScale;
				aFacing.z = -aFacing.z;
				animator.transform.localScale = aFacing;
				_facing = nFacing == 1f ? Facing.Right : Facing.Left;
			}
		}
	}
	
	public override void UpdatePlayerInSight() {
		base.UpdatePlayerInSight();
		UpdateSwimming();
		if (!_iced && !jumping) {
			// A jump starts once the fish has circled a tenth of a lap (36 degrees) in either
			// direction, or at once when jumpTrigger is set. circlePos is reset so the next circle
			// starts from zero.
			if (Mathf.Abs(circlePos) >= 0.1f || jumpTrigger) {
				swapDirection = false;
				jumpTrigger = false;
				jumping = true;
				
				_startPos = transform.position;
				_endPos = targets[(point+1)%2].position + Quaternion.Euler(0f,0f,0f) * Vector3.forward*circleDist;
				jumpProgress = 0f;
			
				circlePos = 0f;
				// An iced landing spot is raised 3 units and flagged, so the fish dies when the
				// jump completes.
				if(Liquids.instance.IsIce(_endPos, 0.3f)) {
					_endPos += new Vector3(0f, 3f, 0f);
					_pointIsIce = true;
				}
			}
		}
	}
	public override void UpdateAttack() {
		if (!_iced && damageTrigger.playerIsPresent) {
			HitPlayer();
		}
	}
	
	public void UpdateJump () {
		jumpProgress += Time.deltaTime * jumpSpeed;
		jumpProgress = Mathf.Clamp(jumpProgress, 0f, 1f);
		
		// The sine term adds a hump that peaks at jumpHeight halfway through. At jumpSpeed 1 the
		// jump takes one second, after which point toggles to the other anchor.
		transform.position = Vector3.Lerp(_startPos, _endPos, jumpProgress) + Vector3.up*Mathf.Sin(jumpProgress*Mathf.PI)*jumpHeight;
		if (jumpProgress >= 1f) {
			jumping = false;
			point = (point+1)%2;
			if(_pointIsIce) {
				Die();
			}
		}
	}
	
	public override bool Die () {
		if(base.Die()) {
			animator.SetTrigger("Die");
			damageTrigger.enabled = false;
			Vector3 rotationVector = transform.rotation.eulerAngles;
			// The death pose sets y to ±90 and z to ±20 degrees, mirrored by the last facing.
			float scale = _facing == Facing.Right ? 1 : -1;
			rotationVector.x = 0;
			rotationVector.y = 90 * scale;
			rotationVector.z = 20 * scale;
			transform.rotation = Quaternion.Euler(rotationVector);
			return true;
		}
		return false;
	}
	
	public override void OnIced() {
		if (!_iced) {
			_iced = true;
			damageTrigger.enabled = false;
			_startPos = transform.position;
			// The sink starts by snapping the fish to anchor 0's height and keeps jumping false,
			// so UpdateSwimming takes the sink branch.
			_startPos.y = targets[0].position.y;
			transform.position = _startPos;
			_endPos = _startPos;
			_endPos.y = -4f;
			jumping = false;
		}
	}
	
	public override void HitPlayer() {
		base.HitPlayer();
		// After a hit, damageTrigger stays off for 1.5 seconds, so staying in contact does not
		// hurt the player again until it is re-enabled.
		StartCoroutine(TemporaryDamageOff());
	}
	public IEnumerator TemporaryDamageOff() {
		damageTrigger.enabled = false;
		yield return new WaitForSeconds(1.5f);
		damageTrigger.enabled = true;
	}
	private void OnPiranhaMessage(Message message) {
		if(message.message == "kill") {
			if(!_iced) {
				OnIced();
			}
		}
	}
	private void OnDestroy() {
		if(Messenger.instance) {
			Messenger.instance.Unsubscribe("piranha", OnPiranhaMessage);
		}
	}
}
