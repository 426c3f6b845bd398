/*
 * Moves the background against the player's position, scaled by scrollSpeed, for parallax.
 */
using UnityEngine;

public class BackGroundBehavior : MonoBehaviour {
	public GameObject player;
	Vector3 playerPos;
	public float scrollSpeed;

	void Update () {
		playerPos = player.transform.position;
		transform.localPosition = new Vector3 (-playerPos.x*scrollSpeed,-playerPos.y*scrollSpeed,10);
	}
}
