/*
 * On beats matching interval, shifted by half an interval when phase is 1, fires a volley of three
 * bullets stacked at heights 0.8, 2.4 and 4.
 */
using UnityEngine;

public class TallC : MonoBehaviour {
	public GameObject bullet;
	public int interval;
	int phase;
	bool canShoot = true;

	// Use this for initialization
	void Start () {
		phase = Mathf.RoundToInt(Random.value);
	}

	void FixedUpdate () {
		if ((PlayWave.beat + phase * (interval / 2)) % interval == 0) {
			if (canShoot) {
				// Bullets start 1.2 ahead on the side the enemy faces. Each takes the same scale
				// sign, so Bullet moves it that way.
				Vector3 pos = transform.position + new Vector3(transform.localScale.x * 1.2f, 0.8f, 0);
				GameObject B = (GameObject)Instantiate(bullet, pos, Quaternion.identity);
				B.transform.localScale = new Vector3(transform.localScale.x, 1f, 1f);

				pos = transform.position + new Vector3(transform.localScale.x * 1.2f, 2.4f, 0);
				B = (GameObject)Instantiate(bullet, pos, Quaternion.identity);
				B.transform.localScale = new Vector3(transform.localScale.x, 1f, 1f);

				pos = transform.position + new Vector3(transform.localScale.x * 1.2f, 4f, 0);
				B = (GameObject)Instantiate(bullet, pos, Quaternion.identity);
				B.transform.localScale = new Vector3(transform.localScale.x, 1f, 1f);
			}
			// This flag is set after the volley so only one volley fires while the beat matches.
			canShoot = false;
		} else {
			canShoot = true;
		}
	}
}
