/*
 * Loads the Title scene when the Player holds Down inside this trigger.
 */
using UnityEngine;

public class TutorialExit : MonoBehaviour 
{
	void OnTriggerStay2D (Collider2D other){
		if(other.tag == "Player"){
			if(Input.GetButton("Down")){
				Application.LoadLevel("Title");
			}
		}
	}
}
