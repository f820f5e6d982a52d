/// <summary>
/// Achievements that AchievementService can record as earned.
/// </summary>
public enum GameAchievement {
	BeatFirstBoss
}
