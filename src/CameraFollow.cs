/*
 * Copies the player's full position onto this object every frame.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public GameObject player;

	void Update () {
		transform.position = player.transform.position;
	}
}
