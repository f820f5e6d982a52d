using UnityEngine;

/// <summary>
/// The townspeople of level 7 and their marks for the dragons cutscene.
/// </summary>
public class Level7TownsPeopleController : MonoBehaviour {
	public Transform[] npcs;
	public Transform[] cutsceneMarks;

	public void SetNPCPositions() {
		for (int i = 0; i < npcs.Length; i++) {
			npcs[i].position = cutsceneMarks[i].position;
		}
	}
}
