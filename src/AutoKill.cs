/*
 * Once a second, destroys its object when it is farther than GM.MAX_DISTANCE from the player.
 */
using UnityEngine;

public class AutoKill : MonoBehaviour {
	// Use this for initialization
	void Start () {
		InvokeRepeating("KillCheck", 0f, 1f);
	}

	void KillCheck () {
			if (Vector3.Distance(transform.position, GM.playerPos) > GM.MAX_DISTANCE) {
			Destroy(gameObject);
		}
	}
}
