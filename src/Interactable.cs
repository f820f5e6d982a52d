using UnityEngine;

/// <summary>
/// Something the player's sword or chop can interact with while enableInteraction is set.
/// </summary>
public class Interactable : MonoBehaviour {
	public bool enableInteraction = true;
}
