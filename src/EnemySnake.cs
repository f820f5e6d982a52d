/*
 * Controls a snake enemy that sways back and forth along z while creeping along x toward a fixed
 * point beside one of its flippers, turning around when it hits most obstacles or water. When it
 * sights the player it taunts and turns to face them, then charges in a fixed direction for three
 * seconds, and touching the player starts a bite. Completed eggs announced on the "egg" channel
 * are tracked by their distance from the mouth. A close egg is chased and eaten, after which the
 * snake sleeps for a minute with its collider off and its rigidbody kinematic. Each frame checks
 * the idle, bite and sleep flags first, then the egg chase, then the player, then swaying.
 */
using UnityEngine;

public class EnemySnake : Creature
{

	public EggDrawing closestEgg;

	public Transform mouthPoint;
	public Transform snakeFlipperLeft;
	public Transform snakeFlipperRight;

	public bool isTaunt = false;
	public bool isBiteDamage = false;

	public float timerAttacking = 0;
	public float speedAttack = 17.0f;

	GameObject _collidingObject;
	Vector3 _targetPosition;
	Vector3 _swayPointMiddle;
	Vector3 _swayPointUp;
	Vector3 _swayPointDown;
	Vector3 _moveForwardPosition;
	Vector3 _moveForwardLeft;
	Vector3 _moveForwardRight;
	Vector3 _playerPosition;
	float _speedSwaying;
	float _swayZPositionUp;
	float _swayZpositionDown;
	float _swayPosition;
	float _distanceFromOrigin;

	float _distanceFromEgg = 0;

	float _speedForward = 5.0f;
	float _swayRangeLess = 0.5f;
	float _swayRangeGreater = 9.5f;
	float _swayRadius = 5.0f;
	float _timeForWait = 1.0f;
	float _timeForBite = 0.8f;
	float _timeForSleeping = 60.0f;
	float _timeForAttacking = 3.0f;
	float _timeForTaunt = 0.65f;

	float _timerWait;
	float _timerBite;
	float _timerSleeping;
	float _timerTaunt;

	bool _isMoving;
	bool _isChasingEgg;
	bool _isBite;
	bool _isSwayingUp = true;
	bool _isSleeping;
	bool _isSpriteFlipped = false;

	/// <summary>
	/// Holds 3 while the sway band is centered; 4 and 5 shift it up, 2 and 1 shift it down,
	/// stepping at each end of a swing until it returns to 3.
	/// </summary>
	public int _calibrateSway = 3;

	float _waterFlipCounter;

	public Vector3 attackDirection;

	protected override void Start()
	{
		base.Start();
		_swayPointUp = new Vector3(transform.position.x, transform.position.y, transform.position.z + _swayRadius);
		_swayPointDown = new Vector3(transform.position.x, transform.position.y, transform.position.z - _swayRadius);
		_swayPointMiddle = Vector3.Lerp(_swayPointUp, _swayPointDown, 0.5f);
		_moveForwardLeft = snakeFlipperLeft.position;
		_moveForwardRight = snakeFlipperRight.position;
		// Flipper positions are read once here as world points, so the forward targets keep these
		// x values for the snake's life.
		_moveForwardPosition = new Vector3(_moveForwardRight.x, transform.position.y, transform.position.z);
		_swayZPositionUp = transform.position.z + _swayRadius;
		_swayZpositionDown = transform.position.z - _swayRadius;

		Messenger.instance.Subscribe ("egg", OnEggMessage);

        checkLiquids = true;
	}

	public void OnEggMessage(Message message){
		if (message.message == "complete") {
			EggDrawing egg = message.sender as EggDrawing;

			// Eggs in any nest are ignored; a new egg replaces the current one only when it is
			// closer to the mouth than the last distance measured.
			if(egg && egg.inNest == false && 
			   egg.inFullNest == false &&
			   egg.transform && mouthPoint.transform)
			{ 
				if(closestEgg == null) {
					_distanceFromEgg = Vector3.Distance(mouthPoint.transform.position, egg.transform.position);
					closestEgg = egg;
				} else if(Vector3.Distance(mouthPoint.transform.position, egg.transform.position) < _distanceFromEgg) {
					_distanceFromEgg = Vector3.Distance(mouthPoint.transform.position, egg.transform.position);

					closestEgg = egg;
				}
			}
		}
	}

	protected override void UpdateAlive()
	{
		if (currentAction == CreatureAction.Hit || MainCamera.instance.inCutscene)
		{
			return;
		}

		if (sightTrigger && sightTrigger.playerIsPresent && _playerSighted == false) 
		{
						PlayerJustSighted();
		}

		// When the target's z leaves the band, the band is moved so one end sits at the current z
		// and the other end lies 2 × _swayRadius (10) beyond it toward the target.
		if (_targetPosition.z > _swayZPositionUp && _calibrateSway == 3)
		{
			_calibrateSway = 4;
			_swayPointUp = new Vector3(transform.position.x, transform.position.y, transform.position.z + _swayRadius*2);
			_swayPointDown = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0);
		}
		else if (_targetPosition.z < _swayZpositionDown && _calibrateSway == 3)
		{
			_calibrateSway = 2;
			_swayPointUp = new Vector3(transform.position.x, transform.position.y, transform.position.z + 0);
			_swayPointDown = new Vector3(transform.position.x, transform.position.y, transform.position.z - _swayRadius*2);
		}

        if (_waterFlipCounter > 0f)
        {
            _waterFlipCounter -= Time.deltaTime;
        }

		CheckForEgg();

		// Several of these timers can advance in the same frame; while any flag holds, the snake
		// does not move.
		if (_isMoving == false || _isSleeping || _isBite)
		{
			if (!_isMoving)
			{
				UpdateIdleTimer();
			}
			if (_isBite)
			{
				UpdateBiteTimer();
			}
			if (_isSleeping)
			{
				UpdateSleepingTimer();
			}
		}
		else
		{
			if (_isChasingEgg)
			{
				MoveToEgg();
			}
			else
			{
				if (_playerSighted)
				{
					_playerPosition = Player.instance.transform.position;

					if (isTaunt)
					{
						// Turning also clears _isMoving, so the snake idles for _timeForWait (1
						// second) before the taunt timer resumes.
						if ((!_isSpriteFlipped && _playerPosition.x < transform.position.x) || (_isSpriteFlipped && _playerPosition.x > transform.position.x))
						{
							SwitchFacing();
						}
						
						UpdateTauntTimer();

					}
					else
					{
						UpdateAttackingTimer();
						
						// attackDirection is fixed when the taunt ends, so the charge runs in a
						// straight line at speedAttack (17 units per second) until
						// UpdateAttackingTimer clears _playerSighted after 3 seconds.
						transform.position += attackDirection * speedAttack * Time.deltaTime;
							
					}
				}
				else
				{
					UpdateSnakeVariables();
					
					if (_isSwayingUp)
					{
						// _swayPosition is the distance to the up point. The up swing ends within
						// 0.5 of it, and the down swing ends once more than 9.5 away, which is
						// about 0.5 from the down point when the two points are 10 apart.
						if (_swayPosition >= _swayRangeLess)
						{

							transform.position = Vector3.MoveTowards(transform.position, _swayPointUp, _speedSwaying * Time.deltaTime);
							transform.position = Vector3.MoveTowards(transform.position, _moveForwardPosition, _speedForward *   Time.deltaTime);

						}
						else
						{
							// At the top of a swing, a band moving down lowers its limit by
							// _swayRadius (state 2 to 1), and a band moving up sets its upper
							// limit to the current z and returns to state 3.
							if (_calibrateSway == 2)
							{
								_calibrateSway = 1;
								_swayZpositionDown = _swayZpositionDown - _swayRadius;
							}
							if (_calibrateSway == 5)
							{
								_calibrateSway = 3;
								_swayZPositionUp = transform.position.z;
							}
							_isSwayingUp = !_isSwayingUp;
						}
					}
					else
					{
						if (_swayPosition <= _swayRangeGreater)
						{ 
							transform.position = Vector3.MoveTowards(transform.position, _swayPointDown, _speedSwaying * Time.deltaTime);
							transform.position = Vector3.MoveTowards(transform.position, _moveForwardPosition, _speedForward * Time.deltaTime);
						}
						else
						{
							if (_calibrateSway == 4)
							{
								_calibrateSway = 5;
								_swayZPositionUp = _swayZPositionUp + _swayRadius;
							}
							if (_calibrateSway == 1)
							{
								_calibrateSway = 3;
								_swayZpositionDown = transform.position.z;
							}
							_isSwayingUp = !_isSwayingUp;
						}
					}
				}
			}
		}

        if(checkLiquids && Liquids.instance)
            Liquids.instance.CheckCollision(this);
	}

	public void CheckForEgg()
	{
		if (closestEgg != null && closestEgg.state != EggState.Eatting && closestEgg.state != EggState.Rotting && closestEgg.inNest == false && closestEgg.inFullNest == false)
		{
			{
				if (!_isSleeping && !_isBite)
				{
					// Once set, the chase lasts until the egg becomes invalid, even if it later
					// moves beyond 20 units or 3 in height; chasing also raises forward speed to
					// 25.
					_distanceFromEgg = Vector3.Distance(mouthPoint.transform.position, closestEgg.transform.position);
					if (_distanceFromEgg < 20f)
					{
						if (Mathf.Abs (closestEgg.transform.position.y - transform.position.y) < 3f)
						{
							
							_isChasingEgg = true;
							closestEgg.inSnakeZone = true;
							_speedForward = 25f;
							_targetPosition = closestEgg.transform.position;
						}
					}
				}
			}
		}
		else
		{
			if (_isChasingEgg)
			{
				_isChasingEgg = false;
				_speedForward = 5f;
			}
		}

	}
	public void UpdateSnakeVariables()
	{
		_playerPosition = Player.instance.transform.position;
		_swayPointUp = new Vector3(transform.position.x, transform.position.y, _swayPointUp.z);
		_swayPointDown = new Vector3(transform.position.x, transform.position.y, _swayPointDown.z);
		_swayPointMiddle = Vector3.Lerp(_swayPointUp, _swayPointDown, 0.5f);
		_swayPosition = Vector3.Distance(transform.position, _swayPointUp);
		_distanceFromOrigin = Vector3.Distance(transform.position, _swayPointMiddle);
		// Sway speed falls off away from the midpoint: 12 units per second at the middle, 2 at 5
		// units from it.
		_speedSwaying = 12f /(_distanceFromOrigin + 1f);
		// While swaying, the band check in UpdateAlive reads this target's z.
		_targetPosition =new Vector3(_moveForwardPosition.x, _playerPosition.y, _playerPosition.z);
	}
	
	public void MoveToEgg()
	{
		if ((!_isSpriteFlipped && _targetPosition.x < transform.position.x) || (_isSpriteFlipped && _targetPosition.x > transform.position.x))
		{
			SwitchFacing();
		}

		// Eating disables the collider, makes the rigidbody kinematic and sets _isSleeping, which
		// stops egg checks and movement until UpdateSleepingTimer undoes it after 60 seconds.
		if (_distanceFromEgg < 2f)
		{
			closestEgg.Eat(mouthPoint.position, 0.25f, 3.0f);
			_isSleeping = true;
			animator.SetBool("Sleeping", true);
			collider.enabled = false;
			rigidbody.isKinematic = true;
		}
		// The body is moved by the mouth's step, so the mouth point rather than the pivot closes
		// on the egg at _speedForward.
		Vector3 mouthPos = mouthPoint.transform.position;
		Vector3 movePoint = Vector3.MoveTowards(mouthPos, _targetPosition, _speedForward * Time.deltaTime);
		transform.position += movePoint - mouthPos;
	}

	public void OnFlipper()
	{
		timerAttacking = 0;
		_playerSighted = false;
		SwitchFacing();
	}

	public void SwitchFacing()
	{
		// Frozen, dying and dead snakes keep their facing.
		if (currentAction != CreatureAction.Frozen && currentAction != CreatureAction.Dying && currentAction != CreatureAction.Dead)
		{
			_isMoving = false;
			animator.SetBool("Moving", false);
			transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
			if (transform.localScale.x < 0f)
			{
				_isSpriteFlipped = true;
				_moveForwardPosition = new Vector3(_moveForwardLeft.x, transform.position.y, transform.position.z);
			}
			else
			{
				_isSpriteFlipped = false;
				_moveForwardPosition = new Vector3(_moveForwardRight.x, transform.position.y, transform.position.z);
			}
		
		}
	}

	public void UpdateIdleTimer()
	{
		_timerWait = _timerWait + Time.deltaTime;

		if (_timerWait >= _timeForWait)
		{
			_timerWait = 0;
			_isMoving = true;
			animator.SetBool("Moving", true);
		}
	}

	public void UpdateTauntTimer()
	{
		_timerTaunt = _timerTaunt + Time.deltaTime;
		if (_timerTaunt >= _timeForTaunt)
		{
			_timerTaunt = 0;
			isTaunt = false;
			attackDirection = (_playerPosition - transform.position).normalized;
		} 
	}

	public void UpdateBiteTimer()
	{
		_timerBite = _timerBite + Time.deltaTime ;
		if (_timerBite >= _timeForBite)
		{
			_timerBite = 0;
			_isBite = false;
			// Damage is dealt when the bite timer ends, whether or not the player is still
			// touching.
			if (isBiteDamage)
			{
				Player.instance.Hurt(0.5f, DamageSource.Generic);
			}
		}
	}

	public void UpdateSleepingTimer()
	{
		_timerSleeping = _timerSleeping + Time.deltaTime;
		if (_timerSleeping >= _timeForSleeping)
		{
			_timerSleeping = 0;
			_isSleeping = false;
			animator.SetBool("Sleeping", false);
			collider.enabled = true;
			rigidbody.isKinematic = false;
		}
	}

	public void UpdateAttackingTimer()
	{
		timerAttacking += Time.deltaTime;
		if (timerAttacking >= _timeForAttacking)
		{
			timerAttacking = 0;
			_playerSighted = false;
		}
	}

	public override void PlayerJustSighted()
	{
		if (!_playerSighted)
		{
			_playerSighted = true;
			isTaunt = true;
			animator.SetTrigger("Taunt");
			if (MusicController.instance)
			{
				MusicController.instance.QueueMusic(MusicQueue.Combat);
			}
		}
	}

	public override void OnWater()
	{
		// A turn from water happens at most once every 2 seconds and never while the player is
		// sighted.
		if (_waterFlipCounter <= 0f)
		{
			if (!_playerSighted)
			{
				_waterFlipCounter = 2f;
				OnFlipper();
			}
		}
	}

	void OnCollisionEnter(Collision col) 
	{
		_collidingObject = col.gameObject;
		if (_collidingObject.transform.tag == "Player")
		{
			if (!_isBite && !_isSleeping)
			{
				_isBite = true;
				animator.SetTrigger("Bite");
				_isMoving = false;
				animator.SetBool("Moving", false);
			}
		}
		// Meeting another snake reverses the swing and moves the band so this snake sways away
		// from the other one's z.
		if (_collidingObject.transform.tag == "Snake")
		{
			_isSwayingUp = !_isSwayingUp;
			if (col.gameObject.transform.position.z > transform.position.z)
			{
				_swayZPositionUp = transform.position.z;
				_swayZpositionDown = transform.position.z - _swayRadius;
			}
			else
			{
				_swayZPositionUp = transform.position.z + _swayRadius;
				_swayZpositionDown = transform.position.z;
			}
		}
		else if (!_isBite)
		{
			
			// Any other non-terrain contact, including the player while the snake sleeps, drops
			// the attack and turns the snake around.
			if (_collidingObject.tag != "Terrain")
			{
				timerAttacking = 0;
				_playerSighted = false;
				SwitchFacing();
				
			}
		}
	}

	void OnDestroy()
	{
		// Unsubscribing stops egg messages from reaching a destroyed snake.
		if (Messenger.instance)
		{
			Messenger.instance.Unsubscribe ("egg", OnEggMessage);
		}
	}
}
