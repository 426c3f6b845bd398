using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the host does: levels loaded by name, buttons held, frames run.</summary>
static class Play {
	/// <summary>Loads the level through Application.LoadLevel; its objects wake on the next frame.</summary>
	public static void Load(string level) {
		Scenes.Install();
		Random.seed = 7;
		GM.speedrunMode = false;
		Engine.Hold();
		Application.LoadLevel(level);
		Engine.Frame();
	}

	/// <summary>Main with its tower taken away, so nothing but what a test places is near the player.</summary>
	public static void EmptyMain() {
		Load("Main");
		Frames(1);
		foreach (AreaGenerator area in All<AreaGenerator>()) Object.Destroy(area.gameObject);
		Frames(1);
	}

	public static void Frames(int count, params string[] held) {
		Engine.Hold(held);
		for (int i = 0; i < count; i++) Engine.Frame();
	}

	public static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }

	/// <summary>Holds the player still at a place, out of gravity's reach.</summary>
	public static void Hold(float x, float y) {
		Player.rigidbody2D.isKinematic = true;
		Player.transform.position = new Vector3(x, y, 0);
	}

	public static GameObject Spawn(string path, float x, float y) {
		return (GameObject)Object.Instantiate(Resources.Load(path), new Vector3(x, y, 0), Quaternion.identity);
	}

	public static T[] All<T>() where T : Component { return Object.FindObjectsOfType<T>(); }

	public static int Count(string cloneName) {
		return All<Transform>().Count(t => t.name == cloneName + "(Clone)");
	}
}
