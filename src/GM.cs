/*
 * Holds game state in static fields that other scripts read and write. Each frame it copies the
 * player's position and velocity, derives the floor number and best height, clamps fuel, and
 * drives the fuel gauge and low-fuel warning. It also fades a low-pass filter on the camera audio
 * while the player is in the shop. Start resets the statics on every scene load, because statics
 * outlive scenes, and outside the tutorial it builds 16 area generators. Items change fuel and the
 * upgrade counters. Result windows read gameOver, gameClear and speedrunTimerText.
 */
using UnityEngine;

public class GM : MonoBehaviour {
	public const string TWEET_URL = "http://game.example/256f/";
	public const int MAX_ENEMY = 50;
	public const float MAX_DISTANCE = 20f;
	public const int CHUNK_SIZE = 16;

	private float timer;
	public static Vector3 playerPos;
	public static float maxPlayerY;
	public static int playerFloor;
	public static Vector2 playerVel;
	public static bool playerIsInShop;
	public static bool teslaAttacking = false;
	public static float maxFuel = 64;
	public static float fuel = 64;
	public static bool gameOver = false;
	public static bool gameClear = false;
	public static string speedrunTimerText;

	private float speedrunTimer;
	private bool speedrunStarted;
	private string secondText;
	private string minuteText;

	public const int FUEL_CONSUMPTION = 16;
	public static bool speedrunMode;
	public static bool tutorialMode;

	public GameObject areaGenerator;
	public GameObject player;
	public GameObject fuelGauge;
	public GameObject fuelGaugeBack;
	public GameObject noFuel;

	public static int maxFuelUG = 0;
	public static int zDamageUG = 0;
	public static int zRangeUG = 0;
	public static int xDamageUG = 0;
	public static int xRangeUG = 0;
	public static int defenseUG = 0;
	private GameObject mainCamera;
	private AudioLowPassFilter LPF;

	// Use this for initialization
	void Start () {
		// Restores normal time, which GameOverWindow sets to 0.
		Time.timeScale = 1;
		mainCamera = GameObject.Find("MainCamera");
		LPF = mainCamera.GetComponent<AudioLowPassFilter>();

		maxFuelUG = 0;
		zDamageUG = 0;
		zRangeUG = 0;
		xDamageUG = 0;
		xRangeUG = 0;
		defenseUG = 0;

		maxFuel = 64;
		fuel = 64;
		maxPlayerY = 0;
		playerFloor = 0;
		playerIsInShop = false;
		teslaAttacking = false;

		gameOver = false;
		gameClear = false;
		speedrunTimerText = string.Empty;

		if (Application.loadedLevelName == "Tutorial") {
			tutorialMode = true;
		} else {
			tutorialMode = false;
		}

		if (!tutorialMode) {
			for (int i = 0; i < 16; i++) {
				// Chunks are stacked 6.4 * 16 = 102.4 units apart, so the 16 generators reach
				// 1638.4 units up.
				Instantiate (areaGenerator, transform.position + Vector3.up * i * 6.4f * CHUNK_SIZE, Quaternion.identity);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		// The speedrun clock starts once the player reaches floor 2 and stops when the game is
		// cleared.
		if (speedrunStarted && !gameClear) {
			speedrunTimer += Time.deltaTime;
		}

		minuteText = ((int)(speedrunTimer / 60)).ToString();
		secondText = ((int)(speedrunTimer % 60)).ToString();
		speedrunTimerText = "TIME " + minuteText.PadLeft(2, '0') + ":" + secondText.PadLeft(2, '0');
		
		playerPos = player.transform.position;
		playerVel = player.rigidbody2D.velocity;
		// Each floor is 6.4 high, offset by 0.8. For example, y from 0.8 up to 7.2 is floor 1, and
		// y 7.2 is floor 2.
		playerFloor = Mathf.FloorToInt((playerPos.y - 0.8f) / 6.4f) + 1;
		if (playerPos.y > maxPlayerY) {
			maxPlayerY = playerPos.y;
		}

		if (playerFloor >= 2) {
			speedrunStarted = true;
		}

		// Items add fuel without bounds, so the total is clamped here each frame to stay between 0
		// and maxFuel.
		if (fuel > maxFuel) {
			fuel = maxFuel;
		}	else if (fuel < 0) {
			fuel = 0;
		}

		// While fuel is at most 1, the warning shows for the first half of every second.
		if (fuel <= 1 && (timer % 1f) < 0.5f) {
			noFuel.renderer.enabled = true;
		} else {
			noFuel.renderer.enabled = false;
		}

		// Gauge width is the rounded value divided by 100, so 64 fuel gives a scale of 0.64.
		fuelGaugeBack.transform.localScale = new Vector3(Mathf.Round(maxFuel) / 100, 1, 1);
		fuelGauge.transform.localScale = new Vector3(Mathf.Round(fuel) / 100, 1, 1);

		if (playerIsInShop) {
			// In the shop, the cutoff drops 5000 Hz per second down to 2000. Outside, it rises to
			// 4440 and then the filter is disabled.
			if (LPF.cutoffFrequency > 2000) {
				LPF.enabled = true;
				LPF.cutoffFrequency -= 5000 * Time.deltaTime;
			} else {
				LPF.cutoffFrequency = 2000;
			}
		} else {
			if (LPF.cutoffFrequency < 4440) {
				LPF.cutoffFrequency += 5000 * Time.deltaTime;
			} else {
				LPF.enabled = false;
			}
		}

		// Every eighth beat clears the tesla flag.
		if (PlayWave.beat % 8 == 0)
			teslaAttacking = false;
	}

	/// <summary>
	/// Difficulty rises 1/200 per floor within each 64-floor band and drops at the start of each
	/// band. For example, floor 64 gives 0.4, floor 65 gives 0.165, and floor 129 gives 0.205.
	/// </summary>
	public static float getDifficulty(int floor) {
		float difficulty;

		if (floor <= 64) {
			difficulty = floor / 200.0f + 0.08f;
		} else if (floor <= 128) {
			difficulty = (floor - 64.0f) / 200.0f + 0.16f;
		} else if (floor <= 192) {
			difficulty = (floor - 128.0f) / 200.0f + 0.2f;
		} else {
			difficulty = (floor - 192.0f) / 200.0f + 0.2f;
		}
		return difficulty;
	}
}
