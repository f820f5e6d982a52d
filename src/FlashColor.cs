using UnityEngine;
using System.Collections;

/// <summary>
/// Flashes the renderers of its object and children in a colour.
/// </summary>
public class FlashColor : MonoBehaviour {
	public float flashTime = 0.1f;

	public void StartFlash(Color color, int times) {
		StartCoroutine(Flash(color, times));
	}

	private IEnumerator Flash(Color color, int times) {
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		Color[] colors = new Color[renderers.Length];
		for (int i = 0; i < renderers.Length; i++) {
			colors[i] = renderers[i].material.color;
		}
		for (int n = 0; n < times; n++) {
			for (int i = 0; i < renderers.Length; i++) {
				renderers[i].material.color = color;
			}
			yield return new WaitForSeconds(flashTime);
			for (int i = 0; i < renderers.Length; i++) {
				renderers[i].material.color = colors[i];
			}
			yield return new WaitForSeconds(flashTime);
		}
	}
}
