/*
 * Keeps a result panel off screen at y 36 until GM.gameClear is set. It then moves the panel to y
 * 16, reloads the main scene on R, and on T opens a share page with the full score plus, in
 * speedrun mode, the time.
 */
using UnityEngine;

public class GameClearWindow : MonoBehaviour {
	float timer;
	private string tweetText;
	private string speedrunText;
	// Use this for initialization
	void Start () {
		transform.localPosition = new Vector3(0f, 36f, -1f);
	}
	
	// Update is called once per frame
	void Update () {
		if (GM.gameClear) {
			timer += Time.deltaTime;
		}

		if (timer > 0.01f) {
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
				// The score text is URL-escaped so it can go in the query string.
				tweetText = WWW.EscapeURL("SCORE:256F/256F " + speedrunText + " #256F");
				Application.OpenURL("https://twitter.com/intent/tweet?text=" + tweetText);
			}
		}
	}
}
