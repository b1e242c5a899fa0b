// Stand-in for Improved Input Config: a registry of player keybinds and the key each is bound to.
using System.Collections.Generic;
using UnityEngine;

namespace ImprovedInput {
	public class PlayerKeybind {
		static readonly Dictionary<string, PlayerKeybind> keybinds = new();
		public KeyCode keyboard;

		public static PlayerKeybind Register(string id, string mod, string name, KeyCode keyboardPreset, KeyCode gamepadPreset) {
			PlayerKeybind keybind = new() { keyboard = keyboardPreset };
			keybinds.Add(id, keybind);
			return keybind;
		}

		public static PlayerKeybind Get(string id) => keybinds.TryGetValue(id, out PlayerKeybind keybind) ? keybind : null;

		public KeyCode CurrentBinding(int playerNumber) => keyboard;
	}
}
