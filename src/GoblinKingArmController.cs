/*
 * Plays a queued list of strike positions over the two arms, one strike every hitTime seconds. The
 * first strike fires when Hit is called. Each target goes to the arm on its side of the
 * controller, by x. Clawing is allowed only on the final strike and only when clawOnLast is set.
 */
using UnityEngine;

public class GoblinKingArmController : MonoBehaviour 
{
	public Vector3[] hitTestPositions;
	public Transform[] hitTestTransforms;
	private Vector3[] _hitPositions;
	public bool useTestTransforms;

	public bool hitTestTrigger;
	public bool clawOnLast;
	public float hitTime = 1f;

	public GoblinKingArm left;
	public GoblinKingArm right;
	public Animator anim;

	public bool isHitting;
	private int _hitIndex;
	private float _hitTimer;

	private float _currentSpeed = 1f;

	void Update ()
	{
		if(isHitting)
		{
			_hitTimer += Time.deltaTime;

			if(_hitTimer >= hitTime)
			{
				_hitTimer = 0f;
				HitNext();
			}
		}
	}

	public void Hit (float time, bool clawOnLastHit = false, params Vector3[] positions)
	{
		isHitting = true;
		hitTime = time;
		clawOnLast = clawOnLastHit;

		_hitPositions = positions;
		_hitIndex = 0;
		_hitTimer = 0f;

		HitNext();
	}

	/// <summary>
	/// Takes the landmark positions at call time; moving the transforms later doesn't change the
	/// queued targets.
	/// </summary>
	public void Hit (float time, bool clawOnLastHit = false, params Transform[] positionLandmarks)
	{
		isHitting = true;
		hitTime = time;
		clawOnLast = clawOnLastHit;

		_hitPositions = new Vector3[positionLandmarks.Length];
		for(int i = 0; i < positionLandmarks.Length; i++)
		{
			_hitPositions[i] = positionLandmarks[i].position;
		}
		_hitIndex = 0;
		_hitTimer = 0f;

		HitNext();
	}

	private void HitNext ()
	{
		if(_hitIndex < _hitPositions.Length)
		{
			// The animator plays halfway between the arm speed and 1; for example, 1.6 gives 1.3.
			anim.speed = Mathf.Lerp(_currentSpeed, 1f, 0.5f);
			// Targets left of the controller's x go to the left arm, and the rest, including an
			// equal x, go to the right arm.
			float dot = _hitPositions[_hitIndex].x - transform.position.x;
			if(dot < 0f) // left
			{
				anim.SetTrigger("HitLeft");
				left.Hit(_hitPositions[_hitIndex], clawOnLast && _hitIndex == _hitPositions.Length - 1);
			}
			else
			{
				anim.SetTrigger("HitRight");
				right.Hit(_hitPositions[_hitIndex], clawOnLast && _hitIndex == _hitPositions.Length - 1);
			}

			_hitIndex++;
		}

		// Also ends the run at once when the list is empty.
		if(_hitIndex >= _hitPositions.Length)
		{
			isHitting = false;
			_hitIndex = 0;
		}
	}

	public void SetArmSpeed (float f)
	{
		left.SetSpeed(f);
		right.SetSpeed(f);

		_currentSpeed = f;
	}

	/// <summary>
	/// Drops any strikes still queued, as well as interrupting both arms.
	/// </summary>
	public void ResetArms ()
	{
		left.Reset();
		right.Reset();
		
		isHitting = false;
		_hitIndex = 0;
	}
}
