/*
 * Drives a shielded goblin enemy that may start asleep, wakes when hit or when a nearby one wakes,
 * and switches between charging and fleeing. Sleepers listen on the shared "goblink" message
 * channel, and every wake is broadcast there, so waking can spread through a group. A hit below a
 * health threshold queues a shield break. UpdateAlive applies it once the hit state is over, and
 * it decides whether the goblink charges or flees from then on. UpdateFacing blends animator
 * layers 1 and 2 by the side the target is on.
 */
using UnityEngine;


public class EnemyGoblink : EnemyMoving 
{
	[Header("Goblink")]
	public bool sleeping;
	public int idleActions;
	
	public float idleTime = 0.5f;
	private float _facing;
	
	public GameObject shield;
	private bool _hasShield = true;
	private float _alertCounter;
	private bool _needShieldBreak;
	public bool wakeTrigger;
	private float _wakeCounter;
	private float _wakeTime = 0.25f;
	[Tooltip("The time the goblink's alert animation takes")]
	public float alertTime;
	
	private bool _hasSightedPlayer;
	
	public bool neverFrightened;

	protected override void Start () 
	{
		base.Start();
		// These values replace any set in the inspector.
		health = 15.0f;
		speed = 8f;
		aegisTime = 0.75f;
		
		if(sleeping)
		{
			animator.SetBool("Sleeping",true);
			// A random clip and start point keep sleepers from animating in step. Kinematic keeps
			// physics from moving a sleeper.
			if(Random.value > 0.5f)
			{
				animator.Play("Sleep", 0, Random.Range(0f, 0.5f));
			}
			else
			{
				animator.Play("Sleep2", 0, Random.Range(0f, 0.5f));
			}
			rigidbody.isKinematic = true;
		}
		
		
		Messenger.instance.Subscribe("goblink", OnGoblinkMessage);
	}
	
	public override void PlayerJustOutOfSight () 
	{
		base.PlayerJustOutOfSight ();
		speed = _originalSpeed;
		animator.SetBool("Charge", false);
		animator.SetBool("Retreat", false);
	}
	
	public override void PlayerJustSighted () 
	{
		base.PlayerJustSighted ();
		
		// Speed rises to 2.5 times the original while the player is in sight, and
		// PlayerJustOutOfSight restores it.
		speed = _originalSpeed * 2.5f;
		animator.SetTrigger("Alert");
		_alertCounter = alertTime;
		_hasSightedPlayer = true;
		sightBlocked = false;
		
		if(attidude == CreatureAttitude.Frightened)
		{
			currentAction = CreatureAction.Fleeing;
			animator.SetBool("Retreat", true);
		}
		
	}
	
	protected override void UpdateAlive() 
	{
		// A hit on a sleeper only sets wakeTrigger. Waking waits until _aegisCounter is under 90%
		// of aegisTime, which is 0.675 with the starting 0.75.
		if(wakeTrigger && _aegisCounter < aegisTime*0.9f)
		{
			wakeTrigger = false;
			Wake();
		}
		// After waking, the goblink does nothing else for 0.25 seconds.
		if(_wakeCounter > 0)
		{
			_wakeCounter -= Time.deltaTime;
			return;
		}
		
		if(sleeping)
		{
			return;
		}
		
		// The break is applied only once the hit state is over, so it does not cut into the hit
		// reaction.
		if(currentAction != CreatureAction.Hit && _needShieldBreak)
		{
			_needShieldBreak = false;
			
			_hasShield = false;
			
			if (shield)
			{
				shield.GetComponent<Renderer>().enabled = false;
			}
			
			if (neverFrightened)
			{
				animator.SetBool("Shield", false);
				animator.SetBool("Charge", true);
				animator.SetBool("Retreat", false);
				currentAction = CreatureAction.Chasing;
				attidude = CreatureAttitude.Hostile;
			}
			else
			{
				animator.SetBool("Shield", false);
				animator.SetBool("Charge", false);
				animator.SetBool("Retreat", true);
				currentAction = CreatureAction.Fleeing;
				attidude = CreatureAttitude.Frightened;
			}
			// The sight radius returns to its unscaled value and the invulnerability window
			// shortens to 0.35 seconds.
			sightedMod = 1f;
			(sightTrigger.collider as SphereCollider).radius = _sightRadius;
			aegisTime = 0.35f;
		}
			
		// The goblink holds still for the alert animation, then charges if it still has its shield
		// or retreats if not.
		if(_alertCounter > 0)
		{
			_alertCounter -= Time.deltaTime;
			if(_alertCounter > 0)return;
			
			if(!_hasShield)
			{
				animator.SetBool("Charge", false);
				animator.SetBool("Retreat", true);
			}
			else
			{
				animator.SetBool("Charge", true);
				animator.SetBool("Retreat", false);
			}
		}
		
		// Until the first sighting, a vertical gap above 75% of the summed half-heights blocks
		// sight. For example, half-heights of 1 and 1 allow up to 1.5 units.
		if(!_hasSightedPlayer)
		{
			float yDiff = Mathf.Abs(Player.instance.transform.position.y - transform.position.y);
			float sightCheck = (collider.bounds.extents.y + Player.instance.collider.bounds.extents.y) * 0.75f;
			
			sightBlocked = (yDiff > sightCheck);
			
		}
		
		base.UpdateAlive();
		
	}
	
	public void Wake()
	{
		if(sleeping)
		{
			// Waking restores physics and the scaled sight radius, then broadcasts so sleepers
			// within 16 units wake too. Each of them broadcasts in turn.
			_wakeCounter = _wakeTime;
			sleeping = false;
			rigidbody.isKinematic = false;
			animator.SetBool("Sleeping",false);
			(sightTrigger.collider as SphereCollider).radius = _sightRadius * sightedMod;
			
			//to wake up nearby sleeping goblinks.
			Messenger.instance.Publish("goblink", new Message(this, "wakedistance"));
		}
	}
	
	public override void UpdatePlayerInSight () 
	{
		
		//I've sighted the player, run away!
		if(attidude == CreatureAttitude.Frightened)
		{
			if(currentAction == CreatureAction.Fleeing && _attackTimer <= 0)
			{
				// Fleeing between attacks, the target vector points away from the player, so the
				// base movement carries the goblink off.
				_vectorToTarget = transform.position - Player.instance.transform.position;
			}
			else if(currentAction == CreatureAction.None)
			{//Hey, I saw the player but wasn't trying to do anything at the time, better do something!
				currentAction = CreatureAction.Chasing;
				animator.SetBool("Retreat", false);
				animator.SetBool("Charge", true);
			}
		}
		
		base.UpdatePlayerInSight ();
	}
	
	public override void OnWater ()
	{
		base.OnWater ();
		// Water stops a frightened goblink from fleeing.
		if(attidude == CreatureAttitude.Frightened)
		{
			currentAction = CreatureAction.None;
			animator.SetBool("Retreat", false);
		}
	}
		
	
	protected override void PlayHitAnim () 
	{
		// Below 65% of max health, awake and still shielded, knockback is cut to a quarter and the
		// break is queued for UpdateAlive.
		if(health < maxHealth*0.65f && _hasShield && !sleeping)
		{
			knockBackMultiplier = 0.25f;
			animator.SetTrigger("ShieldBreak");
			_needShieldBreak = true;
		}
		
		base.PlayHitAnim ();
		if(sleeping)
		{
			wakeTrigger = true;
		}
	}
	
	public override bool Hurt (float amount = 0.005f, DamageSource damageSource = DamageSource.Unknown, KnockBack knockBack = null)
	{
		if(damageSource == DamageSource.InkDestroy)
		{
			// Ink-destroy damage is quartered, so 4 becomes 1.
			amount /= 4;
		}
		
		return base.Hurt (amount, damageSource, knockBack);
	}
	
	public override void UpdateFacing()
	{
		
		// _facing moves at one unit per second toward -1 (layer 1) or 1 (layer 2) while the
		// normalized target x is beyond ±0.333, and zeroes the other layer. Otherwise it eases
		// back toward 0, snapping to 0 once under 0.1.
		Vector3 faceVector = _vectorToTarget.normalized;
		//Facing Side
		if(faceVector.x > 0.333)
		{
			if(_facing < 1)
			{
				_facing += Time.deltaTime;
				if(_facing > 1)_facing = 1;
				animator.SetLayerWeight(1, 0);
				animator.SetLayerWeight(2, _facing);
			}
		}
		else if(faceVector.x < -0.333)
		{
			if(_facing > -1)
			{
				_facing -= Time.deltaTime;
				if(_facing < -1)_facing = -1;
				animator.SetLayerWeight(1, Mathf.Abs(_facing));
				animator.SetLayerWeight(2, 0);
			}
		}
		else
		{
			if(_facing != 0)
			{
				if(Mathf.Abs(_facing) < 0.1)_facing = 0;
				if(_facing > 0)
				{
					_facing -= Time.deltaTime;
					animator.SetLayerWeight(1, 0);
					animator.SetLayerWeight(2, _facing);
				}
				else
				{
					_facing += Time.deltaTime;
					animator.SetLayerWeight(1, Mathf.Abs(_facing));
					animator.SetLayerWeight(2, 0);
				}
				
			}
		}
		
	}
	
	void OnGoblinkMessage(Message message)
	{
		// Only sleepers react. "wakedistance" wakes those within 16 units of the sender, and
		// "wake" wakes any sleeper.
		if(sleeping)
		{
			if(message.message == "wakedistance")
			{
				MonoBehaviour gobby = message.sender as MonoBehaviour;
				if(gobby)
				{
					if(Vector3.Distance(transform.position, gobby.transform.position) < 16f)
					{
						Wake();
					}
				}
			}
			else if(message.message == "wake")
			{
				Wake();
			}
		}
	}
	
	public override bool Die ()
	{
		animator.SetBool("Dead", true);
		
		return base.Die ();
	}
	
	void OnDestroy()
	{
		// Destruction is announced on the channel before unsubscribing.
		if(Messenger.instance)
		{
			Messenger.instance.Publish("goblink", new Message(this, "destroyed"));
			if(Messenger.instance)Messenger.instance.Unsubscribe("goblink", OnGoblinkMessage);
		}
	}
}
