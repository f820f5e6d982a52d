/*
 * Shared colours; Enemy flashes its renderers DamageRed when hit.
 */
using UnityEngine;

public static class EpicColors {
	public static Color DamageRed = new Color(1f, 0.25f, 0.25f, 1f);
}
