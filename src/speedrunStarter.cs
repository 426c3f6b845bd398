using UnityEngine;

public class speedrunStarter : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if(GM.speedrunMode == false) {
			if(Input.GetButton("S")) {
				GM.speedrunMode = true;
			}
			// Once the player reaches floor 2, a speedrun can no longer be started.
			if(GM.playerFloor >= 2) {
				Destroy(gameObject);
			}
		}
	}
}
