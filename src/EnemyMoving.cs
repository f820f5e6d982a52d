/*
 * Moves a ground enemy by chasing the player when it is sighted. Otherwise it walks a looping
 * patrol route or heads to a wander target, always moving in the XZ plane. The sight hooks set
 * currentAction and _vectorToTarget and call MoveTowardTarget. UpdateAlive then runs
 * UpdatePostMovement, which flips the sprite toward _vectorToTarget and sets the Moving animator
 * flag from how far the transform actually travelled since the last frame. Patrol state lives in
 * _patrolPoints, _currentPatrolPoint and _patroling, and StartPatrol seeds it from the nearest
 * point.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyMoving : Enemy {
	[Header("Wandering")] public float wanderRange;
	public Vector3 wanderPosition;
	[Header("Patroling")] public PatrolPointGroup patrolPointGroup;
	public GameObject spriteGroup;
	public float speed = 14.0f;
	public int wanderFrequency = 2;
	public float directionLimit = 0.5f;
	protected List<Vector3> _patrolPoints = new List<Vector3>();
	protected int _currentPatrolPoint;
	protected bool _patroling;
	protected bool _verticalPatroling;
	protected bool _moving;
	protected float _moveDelta;
	protected float _minMove;
	protected float _facingDelay;
	protected Vector3 _lastPosition;
	protected float _originalSpeed;
	protected override void Start() {
		base.Start();
		_originalSpeed = speed;
		speed = 14.0f;
		wanderPosition = transform.position;
		// Because targetPosition starts at the spawn point, a Wandering action ends on its first
		// frame unless a new target has been set.
		targetPosition = transform.position;
		if(patrolPointGroup) {
			_patrolPoints = patrolPointGroup.GetPatrolPoints();
		}
	}
	protected override void Update() {
		base.Update();
		// Clearing _patroling whenever another action takes over makes the next Patroling frame
		// call StartPatrol again, so the route resumes from the nearest point rather than the old
		// index.
		if(_patroling && currentAction != CreatureAction.Patroling) {
			_patroling = false;
		}
	}

	protected override void UpdateAlive() {
		base.UpdateAlive();
		UpdatePostMovement();
	}
	
	public virtual void UpdateFacing() {
		// After any flip, further flips are blocked for directionLimit seconds (0.5 by default),
		// so the sprite doesn't flicker while the target's x stays close to the enemy's own.
		if(_facingDelay > 0.0f) {
			_facingDelay -= Time.deltaTime;
		} else {
			if(currentAction == CreatureAction.Chasing || currentAction == CreatureAction.Wandering ||
			   currentAction == CreatureAction.Fleeing || currentAction == CreatureAction.Patroling) {
				if(spriteGroup) {
					// Only the sign of x matters: the scale is mirrored when the target lies on
					// the side opposite the one the sprite faces, and a zero x never flips it.
					if((_vectorToTarget.x < 0.0f && spriteGroup.transform.localScale.x > 0.0f) ||
					   (_vectorToTarget.x > 0.0f && spriteGroup.transform.localScale.x < 0.0f)) {
						spriteGroup.transform.localScale = new Vector3(-spriteGroup.transform.localScale.x, spriteGroup.transform.localScale.y, spriteGroup.transform.localScale.z);
						_facingDelay = directionLimit;
					}
				} else {
					if((_vectorToTarget.x < 0.0f && transform.localScale.x > 0.0f) ||
					   (_vectorToTarget.x > 0.0f && transform.localScale.x < 0.0f)) {
						transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
						_facingDelay = directionLimit;
					}
				}
			}
		}
	}

	public virtual void UpdatePostMovement() {
		UpdateFacing();
		// With speed 14 and a 0.02 s frame, the threshold is (7 × 0.02)² = 0.0196. The enemy
		// counts as moving only if its displacement, including any push it didn't cause itself,
		// beats half of what full speed would cover.
		_moveDelta = DrawingUtilities.DistanceSquared(_lastPosition, transform.position);
		_minMove = (speed / 2.0f) * Time.deltaTime;
		_minMove *= _minMove;
		_moving = _moveDelta > _minMove;
		animator.SetBool("Moving", _moving);
		_lastPosition = transform.position;
	}

	public override void UpdatePlayerInSight() {
		// While Hit, the enemy neither changes action nor moves.
		if(currentAction == CreatureAction.Hit) {
			return;
		}
		base.UpdatePlayerInSight();
		if(attidude != CreatureAttitude.Frightened) {
			currentAction = CreatureAction.Chasing;
		}
		// Movement pauses while the attack timer runs or the player is inside attackTrigger, so
		// the enemy stands still instead of pressing into the player.
		if(_attackTimer <= 0.0f && !attackTrigger.playerIsPresent) {
			MoveTowardTarget();
		}
	}

	public override void UpdateNoPlayerInSight() {
		base.UpdateNoPlayerInSight();
		// Losing sight ends a chase or flight, and the current spot becomes the new wander origin.
		if(currentAction == CreatureAction.Chasing || currentAction == CreatureAction.Fleeing) {
			currentAction = CreatureAction.None;
			wanderPosition = transform.position;
		} else if(currentAction == CreatureAction.Patroling) {
			if(!_patroling) {
				StartPatrol();
			}

			// A missing or empty route falls back to None instead of indexing into the list.
			if(_patrolPoints == null || _patrolPoints.Count < 1) {
				currentAction = CreatureAction.None;
				wanderPosition = transform.position;
				return;
			}
			_vectorToTarget = (targetPosition - transform.position);
			MoveTowardTarget();
			// Within 0.5 units the index advances and wraps: with 3 points it goes 0, 1, 2, 0.
			// Without vertical patrolling, the new target keeps the enemy's own height, so a
			// height gap can't stop the distance check from being met.
			if(Vector3.Distance(targetPosition, transform.position) < 0.5f) {
				_currentPatrolPoint++;
				if(_currentPatrolPoint > _patrolPoints.Count - 1) {
					_currentPatrolPoint = 0;
				}
				targetPosition = _patrolPoints[_currentPatrolPoint];
				if(!_verticalPatroling) {
					targetPosition.y = transform.position.y;
				}
			}
		} else if(currentAction == CreatureAction.Wandering) {
			_vectorToTarget = (targetPosition - transform.position);
			MoveTowardTarget();
			if(Vector3.Distance(targetPosition, transform.position) < 0.2f) {
				currentAction = CreatureAction.None;
			}
		}
	}

	public void OnCollisionEnter(Collision collision) {
		// Bumping into anything not tagged Terrain ends a wander.
		if (currentAction == CreatureAction.Wandering && collision.collider.tag != "Terrain") {
			currentAction = CreatureAction.None;
		}
	}

	protected virtual void MoveTowardTarget() {
		if(currentAction == CreatureAction.Hit) {
			return;
		}

		Vector3 nDirection = _vectorToTarget.normalized;
		// Only x and z of the normalized direction are used. A target above or below therefore
		// gives slower horizontal travel than speed and no vertical travel.
		transform.position += new Vector3(nDirection.x, 0f, nDirection.z) * speed * Time.deltaTime;
	}

	public bool StartPatrol() {
		// Picks the point closest in 3D distance and stores both its index and its position as the
		// target. With no points it returns false and leaves _patroling unchanged.
		if(_patrolPoints != null && _patrolPoints.Count > 0) {
			_patroling = true;

			Vector3 currentPosition = transform.position;
			float shortestDistance = float.MaxValue;
			for(int i = 0; i < _patrolPoints.Count; i++) {
				Vector3 currentPoint = _patrolPoints[i];
				float currentDistance = Vector3.Distance(currentPosition, currentPoint);
				if(currentDistance < shortestDistance) {
					shortestDistance = currentDistance;
					_currentPatrolPoint = i;
					targetPosition = currentPoint;
					if(!_verticalPatroling) {
						targetPosition.y = transform.position.y;
					}
				}
			}

			return _patroling;
		}
		return false;
	}

	public override void OnIced() {
		base.OnIced();
		// The Moving flag is cleared only if the base call left the enemy Frozen.
		if(currentAction == CreatureAction.Frozen) {
			_moving = false;
			animator.SetBool("Moving", _moving);
		}
	}
}
