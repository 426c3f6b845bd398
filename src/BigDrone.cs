/*
 * Each physics step, adds forces that push a flying enemy toward the player's x and toward a
 * height bobbing on a sine wave above its starting point.
 */
using UnityEngine;

public class BigDrone : MonoBehaviour {
	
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

		// Bobs 0.8 either way around 1.6 above the start height, and theta gives each drone its
		// own random phase.
		float targetY = initPos.y + Mathf.Sin(timer * 2 + theta) * 0.8f + 1.6f;
		float dx = GM.playerPos.x - transform.position.x;
		float dy = targetY - transform.position.y;
		
		if (Mathf.Abs(dx) > 0.1f) {
			transform.localScale = new Vector3(Mathf.Sign(dx), 1f, 1f);
			rigidbody2D.AddForce(Vector2.right * Mathf.Sign(dx) * speed);
		}
		
		rigidbody2D.AddForce(Vector2.up * Mathf.Sign(dy) * 10);
	}
}
