/*
 * Moves one goblin king hand through a strike. Hit plans an arc from the hand's current position,
 * up to a raised midpoint and down to the target. A closed hand then idles and returns home; an
 * open hand pauses, claws sideways, sticks for a while and is then released through Reset. Update
 * moves the state along one step per frame while hitting is set, and plays sounds and camera
 * shakes at each change of state. GoblinKingArmController starts the strikes, interrupts them with
 * Reset and sets their speed with SetSpeed.
 */
using UnityEngine;
using System.Collections;

public enum GoblinKingArmState
{
	None,
	MovingUp,
	MovingDown,
	IdleLong,
	Resetting,
	IdleShort,
	Clawing,
	Stuck
}

public class GoblinKingArm : MonoBehaviour 
{
	public GoblinKingArmState currentState;

	private float _moveSpeed = 10f;
	private float _clawSpeed = 4f;
	private float _idleTime = 0.25f;
	private float _stuckTime = 3f;
	private float _resetSpeed = 3f;
	private float _hitHeight = 10f;
	private float _clawDist = 10f;
	/// <summary>
	/// 1 on a normal return; Reset sets 3 to speed up a forced return, and finishing the return
	/// sets 1 again.
	/// </summary>
	private float _resetMod = 1f;
	private float _volume = 0.75f;

	public bool hitTrigger;
	public Vector3 hitPosition;
	public Transform hitTargetTest;

	public GameObject hand;
	public LockPosition handLock;
	public bool handIsOpen;
	public bool setHandOpen;
	public GameObject closedHandSprite;
	public GameObject openHandSprite;
	public GameObject clawParticles;

	private Vector3 _defaultPoint;
	private Vector3 _startPoint;
	private Vector3 _midPoint;
	private Vector3 _endPoint;
	private Vector3 _clawPoint;

	private float _moveProgress;
	private float _idleTimer;
	private bool _isLeft;
	private bool _isPoundWhoosh;

	public bool hitting;

	private GoblinKingArmController _controller;

	private AudioSource _audioSource;
	public AudioClip clawStuck;
	public AudioClip clawSlide;
	public AudioClip clawUnstuck;
	public AudioClip poundWhoosh;
	public AudioClip poundEcho;

	// Use this for initialization
	void Start () 
	{
		_defaultPoint = hand.transform.position;
		// Decides which way the claw drags and which stuck trigger plays.
		_isLeft = hand.transform.position.x < transform.parent.position.x;
		handLock = hand.GetComponent<LockPosition>();
		_controller = GetComponentInParent<GoblinKingArmController>();
		_audioSource = GetComponent<AudioSource>();

		_clawSpeed = 4f;
		_moveSpeed = 10f;
	}

	void Update () 
	{
		// Inspector test path: ticking hitTrigger strikes at hitTargetTest.
		if(hitTrigger)
		{
			hitTrigger = false;
			Hit(hitTargetTest.position, setHandOpen);
		}

		// At rest the hand eases 10% of the remaining distance toward home each frame, which also
		// smooths out any offset left behind.
		if(currentState == GoblinKingArmState.None && hand.transform.position != _defaultPoint)
			hand.transform.position = Vector3.Lerp(hand.transform.position, _defaultPoint, 0.1f);

		if(hitting)
		{
			switch(currentState)
			{
			case GoblinKingArmState.MovingUp:
				// At speed 10 each arc half takes 0.1 s; after SetSpeed(1.6) the speed is 5.12, so
				// each half takes about 0.2 s.
				_moveProgress += Time.deltaTime * _moveSpeed;
				if(_moveProgress >= 1f)
				{
					currentState = GoblinKingArmState.MovingDown;

					_moveProgress = 0f;
					hand.transform.position = _midPoint;
				}
				else
				{
					hand.transform.position = Vector3.Lerp(_startPoint, _midPoint, UpStep(_moveProgress));
				}
				break;
			case GoblinKingArmState.MovingDown:
				_moveProgress += Time.deltaTime * _moveSpeed;

				if(!_isPoundWhoosh)
				{
					_isPoundWhoosh = true;
					_audioSource.PlayOneShot(poundWhoosh, _volume);
				}

				if(_moveProgress >= 1f)
				{
					// An open hand goes on to the claw branch instead of the plain return.
					if(handIsOpen)
					{
						currentState = GoblinKingArmState.IdleShort;
						_controller.anim.speed = 1f;
						_audioSource.PlayOneShot(clawStuck, _volume);
						_isPoundWhoosh = false;
					}
					else
					{
						currentState = GoblinKingArmState.IdleLong;
						_audioSource.PlayOneShot(poundEcho, _volume);
						_isPoundWhoosh = false;
					}

					_moveProgress = 0f;
					hand.transform.position = _endPoint;

					MainCamera.instance.Shake(1f, 1f);
				}
				else
				{
					hand.transform.position = Vector3.Lerp(_midPoint, _endPoint, DownStep(_moveProgress));
				}
				break;
			case GoblinKingArmState.IdleLong:
				_idleTimer += Time.deltaTime;
				if(_idleTimer >= _idleTime)
				{
					currentState = GoblinKingArmState.Resetting;
					_moveProgress = 0f;
					_idleTimer = 0f;

					if(handIsOpen)
						SetHandOpen(false);
				}
				break;
			case GoblinKingArmState.Resetting:
				// With _resetSpeed 3 a return takes 1/3 s, and a forced return with _resetMod 3
				// takes 1/9 s.
				_moveProgress += Time.deltaTime * _resetSpeed * _resetMod;
				if(_moveProgress >= 1f)
				{
					currentState = GoblinKingArmState.None;
					hitting = false;

					_moveProgress = 0f;
					hand.transform.position = _defaultPoint;

					_resetMod = 1f;
				}
				else
				{
					hand.transform.position = Vector3.Lerp(_endPoint, _defaultPoint, Mathf.SmoothStep(0f, 1f, _moveProgress));
				}
				break;
			case GoblinKingArmState.IdleShort:
				_idleTimer += Time.deltaTime;
				// Open-handed strikes pause for half the idle time, 0.125 s.
				if(_idleTimer >= _idleTime / 2f)
				{
					currentState = GoblinKingArmState.Clawing;
					_moveProgress = 0f;
					_idleTimer = 0f;
					_audioSource.PlayOneShot(clawSlide, 0.9f);
				}
				break;
			case GoblinKingArmState.Clawing:
				_moveProgress += Time.deltaTime * _clawSpeed;
				if(_moveProgress >= 1f)
				{
					currentState = GoblinKingArmState.Stuck;
					
					_moveProgress = 0f;
					hand.transform.position = _clawPoint;

					MainCamera.instance.Shake(0.5f, 0.5f);

					// Stays locked until Reset sets locked back to false.
					handLock.locked = true;

					_controller.anim.SetTrigger(_isLeft ? "StuckLeft" : "StuckRight");
				}
				else
				{
					hand.transform.position = Vector3.Lerp(_endPoint, _clawPoint, _moveProgress);
				}
				break;
			case GoblinKingArmState.Stuck:
				_idleTimer += Time.deltaTime;
				// After 3 s stuck, the hand frees itself through the same path as an outside
				// Reset.
				if(_idleTimer >= _stuckTime)
				{
					Reset();
					_audioSource.PlayOneShot(clawUnstuck, _volume);
				}
				break;
			}
		}
	}

	public void Reset ()
	{
		// Does nothing when no strike is running; otherwise the return starts from wherever the
		// hand is now, so it doesn't jump.
		if(hitting)
		{
			_endPoint = hand.transform.position;
			_resetMod = 3f;

			currentState = GoblinKingArmState.Resetting;
			_moveProgress = 0f;
			_idleTimer = 0f;
			handLock.locked = false;

			if(handIsOpen)
				StartCoroutine(SetHandOpenDelay (false, 0.25f));
		}
	}

	public void Hit (Vector3 position, bool openHanded = false)
	{
		setHandOpen = openHanded;

		// Closing first and then opening again restarts the claw particles even when the hand was
		// already open.
		if(handIsOpen)
			SetHandOpen(false);
		if(setHandOpen && !handIsOpen)
			SetHandOpen(true);

		hitPosition = position;
		// Targets are moved to the hand's resting height, so strikes stay in that horizontal
		// plane.
		hitPosition.y = _defaultPoint.y;

		_startPoint = hand.transform.position;
		_endPoint = hitPosition;
		// The apex sits 10 units above the halfway point; for example, a start at (0,0,0) and a
		// target at (4,0,0) give (2,10,0).
		_midPoint = Vector3.Lerp(_startPoint, _endPoint, 0.5f) + new Vector3(0f, _hitHeight, 0f);

		// The claw drags 10 units away from the centre: the right arm moves toward +x and the left
		// toward -x.
		if(!_isLeft)
			_clawPoint = _endPoint + new Vector3(_clawDist, 0f, 0f);
		else
			_clawPoint = _endPoint - new Vector3(_clawDist, 0f, 0f);

		hitting = true;
		_isPoundWhoosh = false;
		currentState = GoblinKingArmState.MovingUp;
		_idleTimer = 0f;
		_moveProgress = 0f;
	}

	/// <summary>
	/// Quarter-circle ease-out: it rises fast and then slows, so 0.5 maps to about 0.866.
	/// </summary>
	static float UpStep (float progress)
	{
		progress = Mathf.Clamp(progress, 0f, 1f);
		return Mathf.Sqrt(1f - Mathf.Pow(progress - 1f, 2f));
	}

	/// <summary>
	/// Quarter-circle ease-in, the mirror of UpStep: 0.5 maps to about 0.134, so the hand speeds up
	/// into the impact.
	/// </summary>
	static float DownStep (float progress)
	{
		progress = Mathf.Clamp(progress, 0f, 1f);
		return -Mathf.Sqrt(1f - Mathf.Pow(progress, 2f)) + 1f;
	}

	IEnumerator SetHandOpenDelay (bool open, float delay = 0.5f)
	{
		yield return new WaitForSeconds(delay);
		SetHandOpen(open);
	}

	private void SetHandOpen (bool open)
	{
		closedHandSprite.SetActive(!open);
		openHandSprite.SetActive(open);

		if(open)
		{
			// Turning the particles off and then on again restarts them.
			clawParticles.SetActive(false);
			clawParticles.SetActive(true);
		}

		handIsOpen = open;
	}

	/// <summary>
	/// Only the arc speed changes; the speed of 10 set in Start is replaced, and SetSpeed(1) gives
	/// 3.2.
	/// </summary>
	public void SetSpeed (float newSpeed = 1f)
	{
		_moveSpeed = newSpeed * 3.2f;
	}
}
