// Stand-in for the UnityEngine API: Behaviour, MonoBehaviour with coroutines, Animator, AudioSource and GUIText.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	/// <summary>Script base. Engine.Step sends Awake, Start, Update, OnDestroy and the trigger/collision messages by name.</summary>
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		/// <summary>Runs the first part at once; the rest resumes in later steps. Returns null on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null || !Alive(this) || !gameObject.activeInHierarchy) return null;
			Coroutine c = new Coroutine { routine = routine, owner = this };
			Engine.Resume(c);
			return c;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.Stop(routine); }
	}

	/// <summary>A running coroutine; stops when its object is destroyed or inactive.</summary>
	public sealed class Coroutine {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal int frame;
		internal float wait;
		internal bool done;
		internal Coroutine() { }
	}

	/// <summary>Resumes the coroutine after this many seconds of accumulated (scaled) deltaTime.</summary>
	public sealed class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Only keeps parameters and the last played state. SetTrigger stores the trigger as a true bool, so GetBool(name) shows it.</summary>
	public class Animator : Behaviour {
		readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
		readonly Dictionary<int, string> _states = new Dictionary<int, string>();
		readonly Dictionary<int, float> _weights = new Dictionary<int, float>();
		public float speed { get; set; } = 1f;

		public void SetTrigger(string name) => _bools[name] = true;
		public void SetBool(string name, bool value) => _bools[name] = value;
		public bool GetBool(string name) => _bools.TryGetValue(name, out bool v) && v;
		public void SetFloat(string name, float value) => _floats[name] = value;
		public float GetFloat(string name) => _floats.TryGetValue(name, out float v) ? v : 0f;
		public void SetInteger(string name, int value) => _ints[name] = value;
		public int GetInteger(string name) => _ints.TryGetValue(name, out int v) ? v : 0;
		public void SetLayerWeight(int layer, float weight) => _weights[layer] = weight;

		public void Play(string stateName) => Play(stateName, -1, 0f);
		public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
		public void Play(string stateName, int layer, float normalizedTime) => _states[layer < 0 ? 0 : layer] = stateName;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(_states.TryGetValue(layerIndex, out string s) ? s : null);
	}

	public struct AnimatorStateInfo {
		readonly string _name;
		internal AnimatorStateInfo(string name) { _name = name; }
		/// <summary>True for the state last played on the layer.</summary>
		public bool IsName(string name) => _name != null && _name == name;
	}

	public class AudioSource : Behaviour {
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class GUIText : Behaviour {
		public string text { get; set; }
	}
}
