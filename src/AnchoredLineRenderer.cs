using UnityEngine;

/// <summary>
/// A line drawn from an anchor, such as the frog's tongue; only switched on and off here.
/// </summary>
public class AnchoredLineRenderer : MonoBehaviour {
}
