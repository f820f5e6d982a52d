/*
 * Drives a frog enemy that waits through random idle intervals and attacks when the player comes
 * within range, unless the player is in a 60-degree band along +z. It plays a warning, fires its
 * tongue toward where the player stood when the warning ended, and then reels the tongue back.
 * UpdateAlive runs a small state machine each frame in this order: extension, then retraction
 * delay, then warning, then idle. Only when none of these is active does it begin a new warning.
 * Attack, delay and warning each own a timer that resets when its phase ends. Freezing clears all
 * of this state and snaps the tongue home, and thawing adds a short pause before updates resume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EnemyFrog : Enemy {
	
	public AnchoredLineRenderer tongue;
	
	private Renderer _tongueRenderer;
	
	public GameObject tongueTarget;
	
	private Renderer _tongueTargetRenderer;
	
	public GameObject tongueBackMesh;
	
	private Renderer _tongueBackRenderer;
	
	public Transform tongueTargetPivot;
	
	public Transform tongueBackPivot;
	
	private Vector3 _attackPoint;
	
	private Vector3 _playerPosition;
	
	private Vector3 _tongueStartPosition;
	
	private Vector3 _attackDirection;
	
	private float _facingAngle;
	
	private float _tongueStartDistance;
	
	private float _playerDistance;
	
	private float _agroRange;
	
	private float _timerAttacking;
	
	private float _timerWarning;
	
	private float _timerIdle;
	
	private float _timerDelay;
	
	/// <summary>
	/// This also sets how far away the attack point is placed: 25 units along the attack direction,
	/// one second of travel ahead of the tip.
	/// </summary>
	private float _speedTongueExtend = 25f;
	
	/// <summary>
	/// Retraction runs at twice the extension speed, so a tongue extended about 16.25 units comes
	/// back in roughly 0.33 seconds, inside the one-second delay.
	/// </summary>
	private float _speedTongueRetract = 50f;
	
	/// <summary>
	/// At 25 units per second, 0.65 seconds of extension carries the tip about 16.25 units out.
	/// </summary>
	private float _timeForAttacking = 0.65f;
	
	private float _timeForWarning = 1.25f;
	
	/// <summary>
	/// Drawn between 9 and 12 seconds in Start and drawn again after each idle animation.
	/// </summary>
	private float _timeForIdle;
	
	private float _timeForDelay = 1f;

	private bool _isAttacking;
	
	private bool _inAttackArc;
	
	private bool _validTarget;
	
	private bool _isTongueExtended;
	
	private bool _isWarning;
	
	private bool _isSpriteFlipped;
	
	private bool _isTongueFlipped;
	
	private bool _toggleIdleAnimation;
	
	private bool _isAttackPoint;
	
	private bool _thawing;
	
	public AudioClip attackRetract;
	
	public AudioClip slap;
	
	public GameObject lilyPad;
	
	public GameObject sprites;
	
	protected override void Awake(){
		
		if(lilyPad){
			
			// Reparenting to the frog's parent before base setup means the lily pad no longer
			// moves, rotates or scales with the frog's own transform.
			lilyPad.transform.parent = transform.parent;
			
		}
		
		base.Awake();
		
	}
	
	protected override void Start () {
		
		base.Start();
		
		// With this set, OnIced uses the Freeze trigger instead of disabling the animator.
		hasFrozenAnimation = true;
		
		_agroRange = 15f;
		//Must look for a target after varying intervals.
		_timeForIdle = UnityEngine.Random.Range( 9f, 12f );
		//remember this for arm retraction
		_tongueStartPosition = tongueTarget.transform.position;
		
		_tongueRenderer = tongue.GetComponent<Renderer>();
		_tongueTargetRenderer = tongueTarget.GetComponent<Renderer>();
		_tongueBackRenderer = tongueBackMesh.GetComponent<Renderer>();
		
		// The tongue parts stay hidden until a warning ends with a valid target.
		_tongueRenderer.enabled = false;
		_tongueTargetRenderer.enabled = false;
		_tongueBackRenderer.enabled = false;
		
	}
	
	protected override void UpdateAlive(){
		
		// While the frog is hit, frozen or in the short pause after thawing, no targeting or
		// timers advance.
		if(currentAction == CreatureAction.Hit || currentAction == CreatureAction.Frozen || _thawing)
			return;
		
		
		_playerPosition = Player.instance.transform.position;
		
		_playerDistance = Vector3.Distance( transform.position, _playerPosition );
		
		// This is measured from the tip's position before this frame's movement, and
		// UpdateDelayTimer uses it to decide whether to keep retracting.
		_tongueStartDistance = Vector3.Distance( tongueTarget.transform.position, _tongueStartPosition );
		
		if(_facingAngle < 0){
			
			_facingAngle = -_facingAngle;
			
		}
		
		// Angle on the XZ plane from the player to the frog, in degrees, with z as the Atan2 y
		// argument. A player straight along +z from the frog gives -90.
		_facingAngle = Mathf.Atan2( transform.position.z - Player.instance.transform.position.z,
		                           transform.position.x - Player.instance.transform.position.x ) * Mathf.Rad2Deg;
		
		// Within 15 units, a player at lower z is always in the arc. At equal or higher z the
		// angle lies between -180 and 0 (or is 180), so the south test passes and only -120 to -60
		// is excluded. A player 5 units along +z gives -90 and is ignored; one 10 units along -x
		// and 1 along +z gives about -6 and is attacked.
		if(_playerDistance <= _agroRange && Player.instance.transform.position.z < transform.position.z){
			_inAttackArc = true;
		}else if(_playerDistance <= _agroRange && Player.instance.transform.position.z >= transform.position.z){
			
			if(_facingAngle >= -120 && _facingAngle <= -60){//north
				_inAttackArc = false;
			}else{//south
				_inAttackArc = _facingAngle < 67.5f || _facingAngle > 112.5f;
			}
			
		}else{
			_inAttackArc = false;
		}
		
		// The order matters. _isAttacking and _isTongueExtended are set together, so extension
		// runs first. When it ends, the still-set extended flag hands control to the retraction
		// delay before a new warning can start.
		if(_isAttacking){
			//updating the attack
			UpdateAttackingTimer();
		}else if(_isTongueExtended){
			//updating delays and retract.
			UpdateDelayTimer();
		}else if(_isWarning){
			//updating the warning
			UpdateWarningTimer();
			
		}else if(!_inAttackArc){
			//updating idle
			UpdateIdleTimer();
			
		}else{
			
			// The sprites are flipped only when they face away from the player, judged by the
			// current flip sign and which side of the frog the player is on.
			if(((_isSpriteFlipped && _playerPosition.x < transform.position.x) ||
				(!_isSpriteFlipped && _playerPosition.x > transform.position.x ))){
				
				CalibrateFacing();
				
			}
			
			_isWarning = true;
			animator.SetBool("Warning", true);
			
		}
	}
	
	public void UpdateWarningTimer(){
		
		_timerWarning += Time.deltaTime;
		
		if(_timerWarning >= _timeForWarning){
			
			// The arc is checked again at the end of the warning, so a player who has left it
			// cancels the attack.
			if(!_isAttackPoint){
				
				if(_inAttackArc){
					
					_validTarget = true;
					_isAttackPoint = true;
					//keep the attackPoint at initiation
					_attackDirection = (_playerPosition - tongueTarget.transform.position).normalized;
					
					_attackPoint =  tongueTarget.transform.position +
						( _attackDirection * _speedTongueExtend );
					
					
					
				}else{
					_validTarget = false;
				}
				
			}
			
			
			// The warning always ends here, whether or not an attack follows. Without a target,
			// the next frame goes to idle or starts a fresh warning.
			_timerWarning = 0f;
			_isWarning= false;
			animator.SetBool("Warning", false);
			
			if(_validTarget){
				
				//turn them on to extend attack.
				_tongueRenderer.enabled = true;
				_tongueTargetRenderer.enabled = true;
				_tongueBackRenderer.enabled = true;
				
				// Both flags are needed: attacking drives extension now, and extended keeps the
				// retraction phase pending after it.
				_isAttacking = true;
				animator.SetTrigger("Attack");
				_isTongueExtended = true;
				animator.SetBool("Tongue", true);
				
			}
		}
	}
	public void UpdateAttackingTimer(){
		//Uses the lookat to extend the attack in the updated position.
		_timerAttacking += Time.deltaTime;
		
		if(_validTarget){
			
			tongueTargetPivot.LookAt(_attackPoint);
			tongueBackPivot.LookAt(_attackPoint);
			
			tongueTarget.transform.position += _attackDirection * ( _speedTongueExtend * Time.deltaTime );
			
		}
		
		// After 0.65 seconds extension stops. _isTongueExtended is still true, so the next frame
		// enters retraction.
		if(_timerAttacking >= _timeForAttacking){
			
			_timerAttacking = 0f;
			_isAttacking = false;
			_inAttackArc = false;
			_audioSource.PlayOneShot( attackRetract );
			
		}
		
	}
	public void UpdateDelayTimer(){
		//Updates the retraction which needs to be in a different method because
		//it continues after resetting the attack.
		_timerDelay += Time.deltaTime;
		
		// Retraction continues until the tip is within 0.25 units of its start. The tip is not
		// snapped home, and only then are the parts hidden.
		if(_tongueStartDistance >= .25f){
			tongueTarget.transform.position = Vector3.MoveTowards( tongueTarget.transform.position,
			                                                      _tongueStartPosition,
			                                                      _speedTongueRetract * Time.deltaTime );
		}else{
			
			//turn them off.
			_tongueRenderer.enabled = false;
			_tongueTargetRenderer.enabled = false;
			_tongueBackRenderer.enabled = false;
			
		}
		
		// The delay counts from the end of extension, so the next warning starts no sooner than
		// one second later, even if retraction finished earlier.
		if(_timerDelay >= _timeForDelay){
			
			_timerDelay = 0f;
			_isAttackPoint = false;
			_isTongueExtended = false;
			animator.SetBool("Tongue", false);
			
		}
	}
	public void UpdateIdleTimer(){
		
		_timerIdle += Time.deltaTime;
		
		if(_timerIdle >= _timeForIdle){
			
			// A new interval is drawn each time, and IdleA and IdleB alternate.
			_timeForIdle = UnityEngine.Random.Range( 9f, 12f );
			
			if(!_toggleIdleAnimation){
				animator.SetTrigger("IdleA");
			}else{
				animator.SetTrigger("IdleB");
			}
			
			_timerIdle = 0f;
			_toggleIdleAnimation = !_toggleIdleAnimation;
		}
	}
	public void CalibrateFacing(){
		
		
		
		sprites.transform.localScale = new Vector3( -sprites.transform.localScale.x,
		                                           sprites.transform.localScale.y,
		                                           sprites.transform.localScale.z );
		
		// The flag is read back from the sign of the new scale, so it stays in step however often
		// the sprites are flipped.
		_isSpriteFlipped = (sprites.transform.localScale.x < 0f);
		
	}
	
	public override void OnIced(){
		
		//Stay calm while frozen by resetting everything.
		if(currentAction == CreatureAction.Dying || currentAction == CreatureAction.Dead){
			return;
		}
		
		animator.SetBool("Ice", true);
		
		// A positive thawTime schedules thawing through the inherited counters.
		if(thawTime > 0)
		{
			_shouldThaw = true;
			_thawCounter = thawTime;
		}
		// Freeze is triggered only on entering the frozen state, so icing a frog that is already
		// frozen does not restart the animation.
		if(currentAction != CreatureAction.Frozen)
		{
			if(hasFrozenAnimation)
			{
				animator.SetTrigger("Freeze");
			}else{
				animator.enabled = false;
			}

		}
		currentAction = CreatureAction.Frozen;
		
		// Every attack flag and timer is cleared and the tongue is snapped to its start, so after
		// thawing the frog resumes from idle with no half-finished attack.
		animator.SetBool("Attacking", false);
		_validTarget = false;
		_isAttacking = false;
		_isWarning = false;
		_isAttackPoint = false;
		_isTongueExtended = false;
		_timerDelay = 0;
		_timerIdle = 0;
		_timerAttacking = 0;
		_timerWarning = 0;
		animator.SetBool("Tongue", false);
		
		tongueTarget.transform.position = _tongueStartPosition;
		
		_tongueRenderer.enabled = false;
		_tongueTargetRenderer.enabled = false;
		_tongueBackRenderer.enabled = false;
	}
	
	protected override void OnThaw(){
		
		currentAction = CreatureAction.None;
		animator.SetBool("Ice", false);
		
		// While _thawing is set, UpdateAlive returns early. This gives 0.2 seconds after the thaw
		// before the frog can act.
		_thawing = true;
		StartCoroutine(WaitForThaw());
	}
	
	IEnumerator WaitForThaw(){
		
		yield return new WaitForSeconds(0.2f);
		
		_thawing = false;
		
	}
	
	public override void HitPlayer(){
		
		_audioSource.PlayOneShot( slap );
		
		base.HitPlayer();
	}
	
	
	
}
