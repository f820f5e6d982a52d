// Stand-in for the UnityEngine API: Renderer, Material, AudioClip, TextAsset, ParticleSystem and inspector attributes.
using System;

namespace UnityEngine {
	public class Material : Object {
		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
	}

	public class Renderer : Component {
		Material _material;
		public bool enabled { get; set; } = true;
		/// <summary>Created on first use, white.</summary>
		public Material material { get => _material ?? (_material = new Material()); set => _material = value; }
	}

	public class AudioClip : Object { }

	public class TextAsset : Object {
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public class ParticleSystem : Component {
		/// <summary>
		/// Stop does nothing in this stub, unlike Unity, where it stops the particle system.
		/// </summary>
		public void Stop() { }
	}

	public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	public class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	public sealed class ExecuteInEditMode : Attribute { }
}
