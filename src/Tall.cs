/*
 * A patrolling enemy that walks at speed. When the wall sensor touches ground or the floor sensor
 * finds none, it stops, and one second later Flip turns it around.
 */
using UnityEngine;

public class Tall : MonoBehaviour {
	public GameObject wallCheck;
	public GameObject floorCheck;
	public LayerMask whatIsGround;
	public float speed;

	bool facingRight = true;
	
	bool dontMove;
	bool wallDetected;
	bool floorDetected;
	HitPointSystem hitPointSystem;
	// Use this for initialization
	void Start () {
		hitPointSystem = transform.GetComponent<HitPointSystem>();
	}
	
	void FixedUpdate () {
		wallDetected = Physics2D.OverlapCircle (wallCheck.transform.position, 0.1f, whatIsGround);
		floorDetected = Physics2D.OverlapCircle (floorCheck.transform.position, 0.1f, whatIsGround);
		if (!dontMove) {
			if (wallDetected || !floorDetected) {
				// dontMove stops the check from firing again until Flip runs, so only one Flip is
				// queued at a time.
				dontMove = true;
				rigidbody2D.velocity = new Vector2(0, rigidbody2D.velocity.y);
				Invoke("Flip", 1);
			} else if (hitPointSystem.cantMoveTimer < 0) {
				if (facingRight) {
					rigidbody2D.velocity = new Vector2(speed, rigidbody2D.velocity.y);
				} else {
					rigidbody2D.velocity = new Vector2(-speed, rigidbody2D.velocity.y);
				}
			}
		}
	}

	void Flip () {
		dontMove = false;
		facingRight = !facingRight;
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
	}
}
