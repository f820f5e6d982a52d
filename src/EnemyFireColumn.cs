/*
 * Makes a flame column a stationary hazard that hurts the player every frame they stand in its
 * attack trigger while it is not frozen. With an InteractableDestructable attached, that
 * component's health comes from maxHealth. The column dies once the component stops allowing
 * interaction. In DLC play a per-instance puzzle ID is saved on death and checked in Awake, so a
 * destroyed column does not come back.
 */
using UnityEngine;

public class EnemyFireColumn : Creature {
	public FlamerockAttackTrigger attackTrigger;
	public GameObject flames;
	public float damage = 1f;

	private InteractableDestructable _choppable;
	protected MusicController _musicContoller;

	/// <summary>
	/// Lowercased room name plus object name plus position text; empty outside DLC.
	/// </summary>
	public string puzzleID {
		get {
			if (DLCManager.instance && DLCManager.instance.isDLC) {
				return (DLCManager.instance.currentRoom + gameObject.name + transform.position.ToString()).ToLowerInvariant();
			}
			return string.Empty;
		}
	}

	protected override void Awake() {
		if (DLCManager.instance && DLCManager.instance.isDLC && SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(puzzleID)) {
			Destroy(gameObject);
			return;
		}
		base.Awake();
		animator = transform.GetComponentInChildren<Animator>();
		_musicContoller = MusicController.instance;
		_choppable = GetComponent<InteractableDestructable>();
		if (_choppable) {
			_choppable.maxHealth = (int)maxHealth;
		}
	}

	public void Hit() {
		animator.SetTrigger("Hit");
	}

	public void Explode() {
		animator.SetTrigger("Die");
		Die();
		if (_choppable) {
			_choppable.enabled = false;
		}
		flames.SetActive(false);
	}

	protected override void Update() {
		base.Update();
		if (_choppable) {
			if (currentAction == CreatureAction.Dying || currentAction == CreatureAction.Dead) {
				return;
			}
			// A choppable that no longer allows interaction counts as destroyed; disabling it
			// stops this check from running again.
			if (_choppable.enabled && !_choppable.enableInteraction) {
				Die();
				_choppable.enabled = false;
				flames.SetActive(false);
			}
		}
		if (currentAction == CreatureAction.Frozen) {
			return;
		}
		if (attackTrigger.playerIsPresent) {
			Player.instance.Hurt(damage, DamageSource.FlameRock);
		}
	}

	public override void PlayerJustSighted() {
		base.PlayerJustSighted();
		if (_musicContoller) {
			_musicContoller.QueueMusic(MusicQueue.Combat);
		}
	}

	/// <summary>
	/// Only the first call does anything, queuing combat music through PlayerJustSighted.
	/// </summary>
	public override void UpdatePlayerInSight() {
		if (_playerSighted) {
			return;
		}
		_playerSighted = true;
		PlayerJustSighted();
	}

	public override void OnIced() {
		base.OnIced();
		if (_animatorAudio) {
			_animatorAudio.audioSource.Stop();
		}
	}

	/// <summary>
	/// Adds the puzzle ID only if it is not already recorded and marks the DLC save as needing a
	/// write.
	/// </summary>
	public override void DeathComplete() {
		if (DLCManager.instance && DLCManager.instance.isDLC && !SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(puzzleID)) {
            SaveGameManager.instance.DLCneedsToSave = true;
            SaveGameManager.instance.drawnBelowData.completedPuzzles.Add(puzzleID);
        }
		base.DeathComplete();
	}
}
