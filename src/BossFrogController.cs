using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the boss frog fight: the frogs fall in, then a chase phase and a leap phase alternate
/// until no frog is left.
/// </summary>
public class BossFrogController : MonoBehaviour {
	public List<EnemyBossFrog> frogs = new List<EnemyBossFrog>();
	public float appearTime = 2f;
	public float chaseTime = 12f;
	public float leapTime = 8f;
	public float warningTime = 2f;

	private float _phaseCounter;
	private bool _leapPhase;

	void Start() {
		foreach (EnemyBossFrog frog in frogs) {
			frog.bossFrogController = this;
			frog.SetCurrentAction(CreatureAction.Hiding);
			frog.SetCurrentAction(CreatureAction.Appearing, appearTime);
		}
		StartChase();
	}

	void Update() {
		_phaseCounter -= Time.deltaTime;
		if (_phaseCounter <= 0f) {
			if (_leapPhase) {
				StartChase();
			} else {
				SkipToLeap();
			}
		}
	}

	private void StartChase() {
		_leapPhase = false;
		_phaseCounter = chaseTime;
		foreach (EnemyBossFrog frog in frogs) {
			frog.SetNextAction(CreatureAction.Chasing);
		}
	}

	public void SkipToLeap() {
		_leapPhase = true;
		_phaseCounter = leapTime;
		foreach (EnemyBossFrog frog in frogs) {
			frog.SetNextAction(CreatureAction.Special1, warningTime);
		}
	}

	public void RemoveDeadFrogs() {
		frogs.RemoveAll(frog => !frog || frog.currentAction == CreatureAction.Dead);
		// The fight is over once no frog is left.
		if (frogs.Count == 0) {
			enabled = false;
		}
	}
}
