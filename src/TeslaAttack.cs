/*
 * Switched off for 16 beats of every 32, with phase swapping the halves. When on, its collider is
 * active and the renderer randomly flickers off about a fifth of the steps.
 */
using UnityEngine;

public class TeslaAttack : MonoBehaviour {
	int phase;

	// Use this for initialization
	void Start () {
		phase = Mathf.RoundToInt(Random.value);
	}
	
	void FixedUpdate () {
		if ((PlayWave.beat + phase * 16) % 32 <= 15) {
			renderer.enabled = false;
			collider2D.enabled = false;
		} else {
			if (Random.value < 0.2f) {
				renderer.enabled = false;
			} else {
				renderer.enabled = true;
			}
			collider2D.enabled = true;
		}
	}
}
