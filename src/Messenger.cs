using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Channels of messages between game objects.
/// </summary>
public class Messenger : MonoBehaviour {
	public static Messenger instance;

	private Dictionary<string, List<Action<Message>>> _channels = new Dictionary<string, List<Action<Message>>>();

	void Awake() {
		instance = this;
	}

	public void Subscribe(string channel, Action<Message> handler) {
		if (!_channels.ContainsKey(channel)) {
			_channels[channel] = new List<Action<Message>>();
		}
		_channels[channel].Add(handler);
	}

	public void Unsubscribe(string channel, Action<Message> handler) {
		if (_channels.ContainsKey(channel)) {
			_channels[channel].Remove(handler);
		}
	}

	public void Publish(string channel, Message message) {
		if (!_channels.ContainsKey(channel)) {
			return;
		}
		// A copy, so handlers may publish, subscribe or unsubscribe while it runs.
		foreach (Action<Message> handler in _channels[channel].ToArray()) {
			handler(message);
		}
	}
}
