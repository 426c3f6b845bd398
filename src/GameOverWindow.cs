/*
 * Half a second after GM.gameOver, either reloads the tutorial or freezes time and shows the
 * result panel at y 16.
 */
using UnityEngine;

public class GameOverWindow : MonoBehaviour {
	float timer;
	private string tweetText;
	private string speedrunText;
	// Use this for initialization
	void Start () {
		transform.localPosition = new Vector3(0f, 36f, -1f);
	}
	
	// Update is called once per frame
	void Update () {
		if (GM.gameOver) {
			timer += Time.deltaTime;
		}

		if (timer > 0.5f) {
			if (GM.tutorialMode) {
				Application.LoadLevel("Tutorial");
			} else {
				// With time scale 0, deltaTime stops growing the timer. Because the timer is
				// already past 0.5, this branch keeps running each frame and still reads R and T.
				Time.timeScale = 0;
				transform.localPosition = new Vector3(0f, 16f, -1f);
				if (Input.GetButtonDown("R")) {
					Application.LoadLevel("Main");
				}

				if (GM.speedrunMode) {
					speedrunText = "[" + GM.speedrunTimerText + "]";
				} else {
					speedrunText = string.Empty;
				}

				if (Input.GetButtonDown("T")) {
					// The shared score is the current floor out of 256, plus the time in speedrun
					// mode.
					tweetText = WWW.EscapeURL("SCORE:" + GM.playerFloor + "F/256F" + speedrunText + " #256F");
					Application.OpenURL("https://twitter.com/intent/tweet?text=" + tweetText);
				}
			}
		}
	}
}
