using UnityEngine;

public class TimerText : MonoBehaviour {

	TextMesh tm;

	// Use this for initialization
	void Start () {
		tm = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		// While speedrun mode is off, a prompt for the S key is shown instead.
		if(GM.speedrunMode == true) tm.text = GM.speedrunTimerText;
		else tm.text = "          PRESS [S] TO START SPEEDRUN";
	}
}
