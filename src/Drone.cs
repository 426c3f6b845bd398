/*
 * Each physics step, pushes a flying enemy toward the player with fixed forces, 20 sideways and 10
 * vertically, and turns it to face the player.
 */
using UnityEngine;

public class Drone : MonoBehaviour {
	float dx;
	Vector2 targetPos;

	void FixedUpdate () {
		dx = GM.playerPos.x - transform.position.x;
		if (Mathf.Abs(dx) > 0.1f) {
			transform.localScale = new Vector3(Mathf.Sign(dx), 1f, 1f);
		}

		targetPos = new Vector2(GM.playerPos.x, GM.playerPos.y);
		rigidbody2D.AddForce(new Vector2(Mathf.Sign(targetPos.x - transform.position.x) * 20, Mathf.Sign(targetPos.y - transform.position.y) * 10));
	}
}
