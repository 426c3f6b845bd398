using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host: loads Title, then runs frames with the buttons that each line of standard input holds
/// ("BUTTON... [FRAMES]"; an empty line is one frame with nothing held) and prints what is on screen.
/// Given a file path, it writes the audio of the run there as a 16-bit stereo 48 kHz WAV file.
/// </summary>
public static class Program {
	public static void Main(string[] args) {
		Scenes.Install();
		Application.LoadLevel("Title");
		Engine.Frame();
		BinaryWriter wav = args.Length > 0 ? StartWav(args[0]) : null;
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int frames = 1;
			if (words.Length > 0 && int.TryParse(words[words.Length - 1], out frames)) words = words[..^1];
			else frames = 1;
			Engine.Hold(words);
			for (int i = 0; i < frames; i++) {
				float[] audio = Engine.Frame();
				if (wav != null) foreach (float sample in audio) wav.Write((short)(Math.Clamp(sample, -1f, 1f) * short.MaxValue));
			}
			Console.WriteLine(Screen());
		}
		if (wav != null) EndWav(wav);
	}

	/// <summary>The level, every text on screen, and the player's fuel and position.</summary>
	static string Screen() {
		string texts = string.Join(" | ", UnityEngine.Object.FindObjectsOfType<TextMesh>().Select(t => t.text.Trim()));
		string line = Application.loadedLevelName + " | " + texts;
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player) line += " | fuel " + GM.fuel.ToString("0.0") + "/" + GM.maxFuel + " | player " + player.transform.position;
		return line;
	}

	static BinaryWriter StartWav(string path) {
		var wav = new BinaryWriter(File.Create(path));
		wav.Write("RIFF".ToCharArray()); wav.Write(0); wav.Write("WAVE".ToCharArray());
		wav.Write("fmt ".ToCharArray()); wav.Write(16); wav.Write((short)1); wav.Write((short)2);
		wav.Write(48000); wav.Write(48000 * 4); wav.Write((short)4); wav.Write((short)16);
		wav.Write("data".ToCharArray()); wav.Write(0);
		return wav;
	}

	/// <summary>Fills in the sizes that the header left open.</summary>
	static void EndWav(BinaryWriter wav) {
		int length = (int)wav.BaseStream.Length;
		wav.Seek(4, SeekOrigin.Begin); wav.Write(length - 8);
		wav.Seek(40, SeekOrigin.Begin); wav.Write(length - 44);
		wav.Close();
	}
}
