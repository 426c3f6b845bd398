/*
 * A ground enemy that faces the player and walks toward it at speed 3. It only walks when it is at
 * most 19.2 above the player and not stunned by HitPointSystem.cantMoveTimer. Vertical velocity is
 * left to physics.
 */
using UnityEngine;

public class Sweeper : MonoBehaviour {
	float dx;
	HitPointSystem hitPointSystem;

	// Use this for initialization
	void Start () {
		hitPointSystem = transform.GetComponent<HitPointSystem>();
	}

	void FixedUpdate () {
		dx = GM.playerPos.x - transform.position.x;
		if (Mathf.Abs(dx) > 0.1f) {
			transform.localScale = new Vector3(Mathf.Sign(dx), 1f, 1f);
		}

		if (hitPointSystem.cantMoveTimer < 0) {
			if (transform.position.y - GM.playerPos.y < 19.2f) {
				if (Mathf.Abs(dx) > 0.1f) {
					transform.rigidbody2D.velocity = new Vector2(3 * Mathf.Sign(dx), transform.rigidbody2D.velocity.y);
				} else {
					transform.rigidbody2D.velocity = new Vector2(0, transform.rigidbody2D.velocity.y);
				}
			}
		}
	}
}
