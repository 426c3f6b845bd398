/*
 * On matching beats of PlayWave.beat, spawns the prefab 1.2 above itself if the player is within
 * GM.MAX_DISTANCE and fewer than GM.MAX_ENEMY objects are tagged SpawnedEnemy.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {
	public GameObject prefab;
	public int interval;
	private int phase;
	private bool canSpawn = true;
	void Start () {
		phase = Mathf.RoundToInt(Random.value);
	}

	void FixedUpdate () {
		// With phase 1, spawning shifts by half the interval. For example, with interval 8 it
		// spawns on beats 4, 12 and 20.
		if ((PlayWave.beat + phase * (interval / 2)) % interval == 0) {
			if (canSpawn) {
				Spawn();
			}
			// Only one spawn is allowed per matching beat.
			canSpawn = false;
		} else {
			canSpawn = true;
		}
	}

	void Spawn () {
		if (Vector3.Distance(transform.position, GM.playerPos) < GM.MAX_DISTANCE && CountSpawnedEnemy() < GM.MAX_ENEMY) {
			Instantiate(prefab, transform.position + new Vector3(0f, 1.2f, -3f), Quaternion.identity);
		}
	}

	int CountSpawnedEnemy () {
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("SpawnedEnemy");
		return enemies.Length;
	}
}
