/*
 * Fires the projectile along the sign of its x scale, removes it after destroyTime seconds, and on
 * trigger contact decides whether to deal damage and whether the projectile survives.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	public float destroyTime;
	public float speed;
	public bool pierce;
	public bool wallPierce;
	float timer = 0;
	// Use this for initialization
	void Start () {
		rigidbody2D.velocity = Vector3.right * transform.localScale.x * speed;
	}
	
	void FixedUpdate () {
		timer += Time.deltaTime;
		if (timer > destroyTime) {
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		// Only moving floors that carry a HitPointSystem take damage, 2 points per hit.
		if (other.tag == "MovingFloor" && other.GetComponent<HitPointSystem>()) {
			other.GetComponent<HitPointSystem>().Damage(transform.position, 2);
		}
		if (other.tag == "Player" || other.tag == "MovingFloor") {
			if (!pierce) {
				Destroy(gameObject);
			}
		}
		// Untagged colliders count as walls, which only wallPierce bullets pass through.
		if (other.tag == "Untagged") {
			if (!wallPierce) {
				Destroy(gameObject);
			}
		}
	}
}
