/*
 * Shows the player's floor followed by "F", refreshed every frame.
 */
using UnityEngine;

public class FloorText : MonoBehaviour {
	TextMesh tm;
	
	void Start () {
		tm = GetComponent<TextMesh>();
	}

	void Update () {
		tm.text = GM.playerFloor + "F";
	}
}
