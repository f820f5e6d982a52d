/*
 * Runs the goblin king boss fight. While actions are enabled and the player stands in the attack
 * zone, a timer decides when the arm controller strikes the positions of the sequence picked by
 * attackingDragons. Each change in attackingDragons breaks a horn, interrupts the arms and speeds
 * them up. A sword hit interrupts the arms and starts a coroutine that breaks the next nest, which
 * raises nestsHit. At six attacking dragons the fight ends, a reward may be given, and the dragons
 * cutscene starts once the UI screens are out of the way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoblinKing : MonoBehaviour 
{
	public Vector3 defaultAttackPosition;
	public float resetTime = 4f;
	public int attackingDragons = 0;
	public int nestsHit = 0;

	public GoblinKingSequence[] hitSequences;
	public DragonNestRock[] nests;
	public Animator[] horns;
	public PlayerTrigger attackZone;
	public PlayerTrigger[] damageZones;
	public bool enableActions;

	private float _resetTimer = 0f;
	private int _lastDragonCount;
	private bool _isPlayAmbiance;
	private AudioSource _audioSource;
	private FlashColor _flashColor;
	public AudioClip ambiance;

	public GoblinKingArmController controller;
	public static GoblinKing instance;
	public TextAsset rewardDrawing;

	// Use this for initialization
	void Start () 
	{
		_audioSource = GetComponent<AudioSource>();
		_flashColor = GetComponentInChildren<FlashColor>();
		controller = GetComponentInChildren<GoblinKingArmController>();

		// Sequence positions are stored as offsets from this point and turned into world positions
		// here, once, in place; they are then passed to the arm controller as they are.
		defaultAttackPosition = transform.position + new Vector3(0f, 0f, -12f);

		foreach(GoblinKingSequence gks in hitSequences)
		{
			for(int i = 0; i < gks.positions.Length; i++)
			{
				gks.positions[i] += defaultAttackPosition;
			}
		}

		_resetTimer = resetTime;
		instance = this;
	}

	IEnumerator StartDragonsCutscene ()
	{
		// Holds the cutscene back until the drawing screen and sketchbook are closed and the game
		// UI is showing.
		while(UIReceiveDrawingScreen.instance.visible || !GameScreen.instance.gameUIVisible || UISketchbook.instance.visible || !UISketchbook.instance.hidden)
			yield return null;

		controller.anim.SetTrigger("Die");
		// With attackingDragons at 6 this reads horns[5], so horns needs at least six entries.
		horns[attackingDragons - 1].SetTrigger("Destroy");
		CutsceneController.instance.StartCutscene(FindObjectOfType<DragonPuzzleController>().dragonsCutscene);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(enableActions)
		{
			if(attackingDragons == 6)
			{
				// The reward needs full health at the moment the sixth dragon is counted.
				if(rewardDrawing && Player.instance.health == Player.instance.maxHealth)
					GameScreen.instance.GiveSecretStickman(rewardDrawing);
				enableActions = false;
				FindObjectOfType<Level7TownsPeopleController>().SetNPCPositions();
				StartCoroutine(StartDragonsCutscene());
				return;
			}

			if(attackZone.playerIsPresent)
			{
				_resetTimer += Time.deltaTime;

				if(!_isPlayAmbiance)
				{
					_isPlayAmbiance = true;
					_audioSource.PlayOneShot(ambiance, 1f);
				}

				if(_resetTimer >= resetTime)
				{
					_resetTimer = 0f;
					// The arms claw on the final strike only while attackingDragons is at least
					// nestsHit; otherwise the timer is set to 4, so with the default resetTime of
					// 4 the next attack starts on the next frame.
					bool clawOnLast = attackingDragons >= nestsHit;
					if(!clawOnLast)
						_resetTimer = 4f;

					// The strike interval shrinks as nests break: resetTime 4 and nestsHit 0 give
					// (4-5)/3 ≈ -0.33. hitSequences needs an entry for each value of
					// attackingDragons from 0 to 5.
					controller.Hit((resetTime - 5f) / (3f + nestsHit * 1.2f), clawOnLast, hitSequences[attackingDragons].positions);
				}

				if(_lastDragonCount != attackingDragons)
				{
					// Guards the horn index when attackingDragons runs past the number of horns.
					if(attackingDragons <= horns.Length)
						horns[attackingDragons - 1].SetTrigger("Destroy");
					controller.ResetArms();
					controller.anim.SetTrigger("Hurt");
					controller.anim.SetBool("Angry", true);
					_lastDragonCount = attackingDragons;
					attackingDragons = Mathf.Clamp(attackingDragons, 0, 6);

					// For example, 3 dragons give 1.6, which the arms turn into a move speed of
					// 5.12.
					controller.SetArmSpeed(1f + 0.2f * attackingDragons);

					// Setting 6, which is above the default resetTime, makes the next attack fire
					// on the next frame.
					_resetTimer = 6f;
				}
				
				for(int i = 0; i < damageZones.Length; i++)
				{
					// Deals 4 damage on every frame that the player is inside an active damage
					// zone.
					if(damageZones[i].gameObject.activeInHierarchy && damageZones[i].playerIsPresent)
						Player.instance.Hurt(4f, DamageSource.Generic);
				}
			}
		}
	}

	/// <summary>
	/// Stops overlapping nest coroutines when sword hits come quickly.
	/// </summary>
	bool _hittingNest;
	public IEnumerator HitNextNest ()
	{
		if(!_hittingNest)
		{
			_hittingNest = true;
			yield return new WaitForSeconds(1.5f);
			if(nestsHit < nests.Length)
			{
				controller.Hit(0f, false, nests[nestsHit].transform);
				StartCoroutine(nests[nestsHit].Break());
				// nestsHit is counted again from scratch: each nest that is null or flagged broken
				// counts.
				nestsHit = 0;
				for(int i = 0; i < nests.Length; i++)
				{
					if(nests[i] == null || nests[i].broken)
						nestsHit++;
				}
			}
			_hittingNest = false;
		}
	}

	public void SwordHit ()
	{
		_flashColor.StartFlash(EpicColors.DamageRed, 3);
		controller.ResetArms();

		if(attackingDragons == 6)
		{
			enableActions = false;
			controller.anim.SetTrigger("Die");
			return;
		}
		controller.anim.SetTrigger("Hurt");
		controller.anim.SetBool("Angry", false);
		StartCoroutine(HitNextNest());
		// With the default resetTime of 4, the counterattack follows on the next frame that the
		// player is in the zone.
		_resetTimer = 5f;
	}

	public void EnableActions ()
	{
		enableActions = true;
	}
}

/// <summary>
/// Serializable, so the offset lists can be edited in the inspector.
/// </summary>
[System.Serializable]
public class GoblinKingSequence
{
	public Vector3[] positions;
}
