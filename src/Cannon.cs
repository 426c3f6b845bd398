/*
 * Turns to face the player and fires along that facing on beats of PlayWave.beat: once every
 * interval beats, or three shots two beats apart with threePointBurst.
 */
using UnityEngine;

public class Cannon : MonoBehaviour {
	public GameObject bullet;
	public Vector2 shootPos;
	public int interval;
	public bool threePointBurst;
	int phase;
	bool canShoot = true;

	// Use this for initialization
	void Start () {
		// phase is 0 or 1, and a phase of 1 shifts firing by half an interval.
		phase = Mathf.RoundToInt(Random.value);
	}
	
	void FixedUpdate () {
		float dx = GM.playerPos.x - transform.position.x;
		if (Mathf.Abs(dx) > 0.1f) {
			transform.localScale = new Vector3(Mathf.Sign(dx), 1f, 1f);
		}

		// Example with interval 8 and phase 1: the offset is 4, so beats 4, 12 and 20 fire. With
		// burst on, beats 4, 6 and 8 fire.
		if ((PlayWave.beat + phase * (interval / 2)) % interval == 0
		    || ((PlayWave.beat + phase * (interval / 2)) % interval == 2 && threePointBurst)
		    || ((PlayWave.beat + phase * (interval / 2)) % interval == 4 && threePointBurst)) {
			// While the beat value stays the same across physics steps, only the first step fires.
			// The flag resets on the next non-matching step.
			if (canShoot) {
				Vector3 pos = transform.position + new Vector3(transform.localScale.x * shootPos.x, shootPos.y, 0);
				GameObject B = (GameObject)Instantiate(bullet, pos, Quaternion.identity);
				B.transform.localScale = new Vector3(transform.localScale.x, 1f, 1f);
			}
			canShoot = false;
		} else {
			canShoot = true;
		}
	}
}
