/*
 * Controls a ghost that stays hidden until the player is sighted and appears after a delay. It
 * then chases and lunges, and goes back into hiding after a spell without the player in sight.
 * Three counters shared across the overrides drive this. _appearCounter ends the appearance,
 * _angeredCounter keeps the ghost chasing for a while even out of sight, and _idleTime counts down
 * to hiding again.
 */
using UnityEngine;

public class EnemyGhost : EnemyMoving 
{
	public NPCMoodProximity moodController;
	protected float _appearCounter;
	protected float _idleTime;
	protected bool _hiding;
	private float _angeredCounter;
	

	public float lungeTime = 0.5f;
	public float lungeSpeed = 10f;
	public float angeredTime = 2f;
	public float idleTimeBeforeHide = 5f;

	
	public float appearWait = 3f;
	private Vector3 _lungeVector = Vector3.zero;

	protected override void Start () 
	{
		base.Start();
		_hiding = true;
		currentAction = CreatureAction.Hiding;
		if(!sightTrigger)
			throw new System.Exception("Ghosts must have a sight trigger set up!");

		//the lunge is made faster and shorter than the inspector defaults.
		lungeSpeed = 80;
		lungeTime = 0.2f;
	}
	
	protected override void Update()
	{
		// This runs every frame before the base update, whatever the state, so the anger window
		// keeps shrinking even while the ghost is hidden.
		if(_angeredCounter > 0)
			_angeredCounter -= Time.deltaTime;
		
		base.Update();
	}
	
	protected override void UpdateAlive() 
	{
		if(_appearCounter > 0)
		{
			_appearCounter -= Time.deltaTime;
			// The ghost is revealed and its mood controller turned on only when the countdown
			// reaches zero while it is hidden.
			if(_hiding && _appearCounter <= 0)
			{
				_hiding = false;
				if(moodController)moodController.gameObject.SetActive(!_hiding);
				currentAction = CreatureAction.None;
			}
		}
		base.UpdateAlive();
	}
	
	public override void PlayerJustSighted () 
	{
		if(sightedMod != 1f)(sightTrigger.collider as SphereCollider).radius = _sightRadius * sightedMod;
		if(MusicController.instance)MusicController.instance.QueueMusic(MusicQueue.Combat);
		animator.SetBool("PlayerSighted", true);
			
		if(currentAction == CreatureAction.Hiding && _hiding)
		{
			animator.SetTrigger("Appear");
			currentAction = CreatureAction.Appearing;
			_appearCounter = appearWait;
			// With appearWait 3 and angeredTime 2, anger lasts 5 seconds, which is 2 seconds
			// beyond the end of appearing.
			_angeredCounter = _appearCounter + angeredTime;
		}
		
	}
	
	public override void PlayerJustOutOfSight ()
	{
		base.PlayerJustOutOfSight();
		_idleTime = idleTimeBeforeHide;
		if(currentAction == CreatureAction.Chasing)
		{
			currentAction = CreatureAction.None;
		}
	}

	public override void UpdatePlayerInSight()
	{
		if(!_playerSighted)
		{
			_playerSighted = true;
			PlayerJustSighted();
		}
		if(!_hiding && currentAction != CreatureAction.Hit)
		{
			// The ghost chases only while angry, mid-attack, while the player moves, or while the
			// player is in attack range. A player standing still elsewhere is left alone.
			if(_angeredCounter > 0 || _attackTimer > 0  || Player.instance.moving || attackTrigger.playerIsPresent)
			{
				currentAction = CreatureAction.Chasing;
				UpdateAttack();
				// Movement happens only between attacks and while the player is outside attack
				// range.
				if(_attackTimer <= 0 && !attackTrigger.playerIsPresent)
				{
					MoveTowardTarget();
				}
			}
		}
	}
	
	public override void UpdateNoPlayerInSight()
	{
		// While the ghost is angry, losing sight is ignored and it keeps chasing.
		if(_angeredCounter <= 0)
		{
			base.UpdateNoPlayerInSight();
			if(!_hiding && _idleTime >= 0)
			{
				_idleTime -= Time.deltaTime;
				if(_idleTime <= 0)
				{
					Hide();
				}
			}
		}
		else
		{
			UpdatePlayerInSight();
		}
	}
	
	public override void UpdateAttack ()
	{
		// The lunge moves the ghost only from the moment damage turns on until lungeTime after,
		// counted on a timer that runs down.
		if(_attackTimer > attackDuration - damageOnTime - lungeTime && _attackTimer <= attackDuration - damageOnTime)
		{
			// Example: with attackDuration 1 and damageOnTime 0.3, the ghost moves while the timer
			// is in (0.5, 0.7]. At lungeSpeed 80 over 0.2 seconds it covers up to 16 units,
			// flattened to XZ.
			transform.position += new Vector3(_lungeVector.x,0,_lungeVector.z) * Time.deltaTime;
		}
		
		base.UpdateAttack ();
	}
	
	public override void OnAttack ()
	{
		base.OnAttack();
		// The lunge vector is fixed at attack start, so the lunge does not track the target
		// afterwards.
		_lungeVector = _vectorToTarget.normalized * lungeSpeed;
	}
	
	protected virtual void Hide()
	{
		// A ghost that is still appearing cannot hide. About one hide in ten plays the Silly
		// animation instead.
		if(currentAction != CreatureAction.Appearing)
		{
			_hiding = true;
			if(moodController)moodController.gameObject.SetActive(!_hiding);
			_appearCounter = 0;
			if(UnityEngine.Random.Range(0f,1f) < 0.1f)
			{
				animator.SetTrigger("Silly");
			}
			else
			{
				animator.SetTrigger("Hide");
			}
			currentAction = CreatureAction.Hiding;
		}
	}
	
	
	
	public override void OnIced ()
	{
		// A hidden ghost gets a shorter, lower ice cube. The values are set before base.OnIced,
		// and an ice cube that already exists is resized at once.
		if(_hiding)
		{
			iceCubeOffset.y = 0;
			iceCubeScale.y = 2;
		}
		else
		{
			iceCubeOffset.y = 5;
			iceCubeScale.y = 6;
		}
		if(_iceCube)
		{
			_iceCube.transform.localPosition = iceCubeOffset;
			_iceCube.transform.localScale = iceCubeScale;
		}
		
		base.OnIced ();
	}
}
