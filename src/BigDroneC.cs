/*
 * This drone chases the player sideways until it is within 1.6 units. Then it falls onto the
 * player by gravity, or rises slowly if the player is above it.
 */
using UnityEngine;

public class BigDroneC : MonoBehaviour {
	
	float timer;
	Vector2 initPos;
	float theta;

	public float speed;
	
	// Use this for initialization
	void Start () {
		initPos = transform.position;
		theta = Random.value * Mathf.PI * 2;
	}
	
	void FixedUpdate () {
		timer += Time.deltaTime;
		
		float targetY = initPos.y + Mathf.Sin(timer * 2 + theta) * 0.4f + 2f;
		float dx = GM.playerPos.x - transform.position.x;
		float dy = targetY - transform.position.y;

		// The bob base climbs 6.4 at a time whenever the player gets more than 6.4 above it.
		if (GM.playerPos.y - initPos.y > 6.4f) {
			initPos += Vector2.up * 6.4f;
		}

		if (Mathf.Abs(dx) > 1.6f) {
			transform.localScale = new Vector3(Mathf.Sign(dx), 1f, 1f);
			rigidbody2D.AddForce(Vector2.right * Mathf.Sign(dx) * speed);
			rigidbody2D.AddForce(Vector2.up * Mathf.Sign(dy) * 10);
			rigidbody2D.gravityScale = 0;
		} else {
			Vector3 pos = transform.position;
			// It only falls while it is within 12.8 above the player. Otherwise it keeps its last
			// gravity scale.
			if (pos.y - GM.playerPos.y < 12.8f) {
				rigidbody2D.gravityScale = 2;
			}
		}

		// This check runs last, so a player above the drone always sets gravity to -0.5.
		if (GM.playerPos.y > transform.position.y) {
			rigidbody2D.gravityScale = -0.5f;
		}
	}
}
