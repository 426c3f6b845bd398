/*
 * Toggles a title-menu cursor between two positions on Up or Down and plays its sound; Attack
 * loads Tutorial from the top option and Main from the bottom.
 */
using UnityEngine;

public class TitleMenuArrow : MonoBehaviour {

	bool isUp = true;

	// Update is called once per frame
	void Update () {
		//上下移動を担当
		if(Input.GetButtonDown("Down") || Input.GetButtonDown("Up")) {
			isUp = !isUp;
			audio.Play();
		}
		if(isUp == true) transform.position = new Vector3(2.4f,9.2f,0);
		else transform.position = new Vector3(2.4f,6.8f,0);

		if(Input.GetButtonDown("Attack")) {
			if(isUp == true) {
				audio.Play();
				Application.LoadLevel("Tutorial");
			}
			else {
				audio.Play();
				Application.LoadLevel("Main");
			}
		}
	}
}
