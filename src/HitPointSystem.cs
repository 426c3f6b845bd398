/*
 * Tracks hit points for any object. Damage lowers hp, knocks the object back, spawns a damage
 * number and plays a hit or kill sound near the player. Update destroys the object once hp is 0 or
 * less, with an effect and maybe a fuel drop, and blinks the renderer while blinkTimer runs.
 * Movement scripts read cantMoveTimer to pause after a hit.
 */
using UnityEngine;

public class HitPointSystem : MonoBehaviour {
	private GameObject effect;
	private GameObject damageNum;
	private GameObject ENR_HALF;
	public int hp;
	public bool knockBackGuard;
	public bool itemDrop;
	[System.NonSerialized] public float blinkTimer;
	[System.NonSerialized] public float cantMoveTimer;
	private bool clearDamageTrigger = true;

	// Use this for initialization
	void Start () {
		effect = (GameObject)Resources.Load("Prefabs/Effects/Fireworks");
		damageNum = (GameObject)Resources.Load("Prefabs/Effects/DamageNum");
		ENR_HALF = (GameObject)Resources.Load("Prefabs/Items/ENR_HALF");
	}
	
	// Update is called once per frame
	void Update () {
		// Destruction happens in the next Update after hp falls, not inside Damage.
		if (hp <= 0) {
			Instantiate(effect, transform.position, Quaternion.identity);
			// Only objects with itemDrop set drop the half-energy item, with a 50% chance.
			if ((itemDrop) && Random.value < 0.5f) {
				Instantiate(ENR_HALF, transform.position, Quaternion.identity);
			}
			Destroy(gameObject);
		}
		blinkTimer -= Time.deltaTime;
		cantMoveTimer -= Time.deltaTime;
		if (blinkTimer > 0) {
			// While blinking, the renderer is off for part of each 0.1-second slice.
			if (blinkTimer % 0.1f > 0.05f) {
				renderer.enabled = false;
			} else {
				renderer.enabled = true;
			}
		}

		// Reaching floor 256 kills every object with this component, once each, with a 9999 hit.
		if (GM.playerFloor >= 256 && clearDamageTrigger) {
			Damage(GM.playerPos, 9999);
			clearDamageTrigger = false;
		}
	}

	public void Damage(Vector3 enemyPos, int damage) {
		hp -= damage;
		blinkTimer = 0.3f;
		cantMoveTimer = 0.5f;

		if (!knockBackGuard) {
			rigidbody2D.velocity = Vector2.zero;
			// The impulse is 15 away from the attacker sideways and 15 upward.
			rigidbody2D.AddForce(new Vector2(Mathf.Sign(transform.position.x - enemyPos.x) * 15, 15), ForceMode2D.Impulse);
		}
		GameObject DN = (GameObject)Instantiate(damageNum, transform.position + Vector3.back * 3, Quaternion.identity);
		DN.GetComponent<DamageNum>().damage = damage;
		// The sound plays only within MAX_DISTANCE sideways and 16 vertically of a point 2 above
		// the player.
		if (Mathf.Abs(GM.playerPos.x - transform.position.x) <= GM.MAX_DISTANCE) {
			if (Mathf.Abs(GM.playerPos.y + 2 - transform.position.y) <= GM.MAX_DISTANCE * 0.8f) {
				if (hp > 0) {
					SE.audioSources[5].Play();
				} else {
					SE.audioSources[6].Play();
				}
			}
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.tag == "Trap") {
			Damage (other.transform.position, 2);
		}
	}
}
