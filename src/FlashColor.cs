using UnityEngine;
using System.Collections;

/// <summary>
/// Flashes the renderers of its object and children in a colour.
/// </summary>
public class FlashColor : MonoBehaviour {
	public float flashTime = 0.1f;

	private Renderer[] _renderers;
	private Color[] _colors;

	void Awake() {
		// The renderers' own colours, restored after each blink.
		_renderers = GetComponentsInChildren<Renderer>();
		_colors = new Color[_renderers.Length];
		for (int i = 0; i < _renderers.Length; i++) {
			_colors[i] = _renderers[i].material.color;
		}
	}

	public void StartFlash(Color color, int times) {
		StartCoroutine(Flash(color, times));
	}

	private IEnumerator Flash(Color color, int times) {
		for (int n = 0; n < times; n++) {
			for (int i = 0; i < _renderers.Length; i++) {
				_renderers[i].material.color = color;
			}
			yield return new WaitForSeconds(flashTime);
			for (int i = 0; i < _renderers.Length; i++) {
				_renderers[i].material.color = _colors[i];
			}
			yield return new WaitForSeconds(flashTime);
		}
	}
}
