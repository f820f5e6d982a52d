/*
 * Records each achievement at most once in a list; Awake makes the newest instance the static one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the achievements earned.
/// </summary>
public class AchievementService : MonoBehaviour {
	public static AchievementService instance;
	public List<GameAchievement> earned = new List<GameAchievement>();

	void Awake() {
		instance = this;
	}

	public void EarnAchievement(GameAchievement achievement) {
		if (!earned.Contains(achievement)) {
			earned.Add(achievement);
		}
	}
}
