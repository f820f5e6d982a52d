using UnityEngine;

/// <summary>
/// The colour buddy puzzle; counts the intimidators killed.
/// </summary>
public class PuzzleControllerLevel3Middle : MonoBehaviour {
	public int intimidatorsKilled;

	public void IntimidatorKilled() {
		intimidatorsKilled++;
	}
}
