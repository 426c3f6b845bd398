/*
 * Records the horizontal velocity of a moving floor this trigger touches, and resets it to zero
 * when any collider leaves.
 */
using UnityEngine;

public class GroundSpeedCheck : MonoBehaviour {
	[System.NonSerialized] public Vector2 groundSpeed;
	void OnTriggerStay2D (Collider2D other) {
		if (other.tag == "MovingFloor") {
			groundSpeed = new Vector2(other.rigidbody2D.velocity.x, 0);
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		groundSpeed = Vector2.zero;
	}
}
