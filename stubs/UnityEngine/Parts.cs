// Stand-in for the Unity engine: the renderers, text, animator and audio parts that this game's
// scripts switch. Nothing is drawn and no sound device is used. It is not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	/// <summary>A picture by name only: the art is missing.</summary>
	public class Sprite : Object {}

	public class TextMesh : Component {
		public string text = "";
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Animator : Behaviour {
		[NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
	}

	/// <summary>Has no sound of its own: it only keeps whether it plays.</summary>
	public class AudioSource : Behaviour {
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioLowPassFilter : Behaviour {
		public float cutoffFrequency = 5000;
	}
}
