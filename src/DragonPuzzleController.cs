using UnityEngine;

/// <summary>
/// The dragon puzzle of the goblin king's level; holds its cutscene.
/// </summary>
public class DragonPuzzleController : MonoBehaviour {
	public Cutscene dragonsCutscene;
}
