/*
 * While the player is inside the sensor, pushes the shutter up with force 100, and pushes it down
 * after the player leaves. On leaving, it sets GM.playerIsInShop from which side the player exits.
 */
using UnityEngine;

public class ShutterSensor : MonoBehaviour {
	public bool isRight;
	public GameObject shutter;

	private Vector3 shutterForce;

	void FixedUpdate () {
		shutter.rigidbody2D.AddForce(shutterForce);
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.tag == "Player") {
			shutterForce = Vector3.up * 100;
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		if (other.tag == "Player") {
			shutterForce = Vector3.down * 100;
			// With isRight set, the shop lies left of the sensor, so leaving toward the left means
			// entering the shop.
			if (isRight) {
				if (GM.playerPos.x > transform.position.x) {
					GM.playerIsInShop = false;
				} else {
					GM.playerIsInShop = true;
				}
			} else {
				if (GM.playerPos.x > transform.position.x) {
					GM.playerIsInShop = true;
				} else {
					GM.playerIsInShop = false;
				}
			}
		}
	}
}
