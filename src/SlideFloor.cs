/*
 * Pushes the floor right for 16 beats and left for the next 16, and a phase of 16 reverses this
 * for about half the floors.
 */
using UnityEngine;

public class SlideFloor : MonoBehaviour {
	int phase;

	void Start () {
		if (Random.value < 0.5f){
			phase = 0;
		}else{
			phase = 16;
		}
	}

	void FixedUpdate () {
		if((PlayWave.beat + phase) % 32 < 16){
			rigidbody2D.AddForce(Vector2.right*400);
		}else{
			rigidbody2D.AddForce(-Vector2.right*400);
		}
	}


}
