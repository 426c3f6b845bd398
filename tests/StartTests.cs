/*
 * Checks the title menu and the state a new run starts with. The menu test moves the arrow between
 * entries at y 9.2 and 6.8 and starts the entry under it with Attack. The reset test fills GM and
 * the time scale with values from a past run, loads Main, and expects the defaults and 16 tower
 * sections.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void TitleMenuMovesTheArrowAndStartsTheChosenLevel() {
		Play.Load("Title");
		Play.Frames(1);
		GameObject arrow = GameObject.Find("Arrow");
		Assert.Equal(9.2f, arrow.transform.position.y, 3);
		// Down moves the arrow 2.4 lower and plays its AudioSource. A frame with nothing held
		// comes before each new press.
		Play.Frames(1, "Down");
		Assert.Equal(6.8f, arrow.transform.position.y, 3);
		Assert.True(arrow.GetComponent<AudioSource>().isPlaying);
		Play.Frames(1);
		Play.Frames(1, "Up");
		Assert.Equal(9.2f, arrow.transform.position.y, 3);
		Play.Frames(1);
		Play.Frames(1, "Attack");
		Assert.Equal("Tutorial", Application.loadedLevelName);

		Play.Load("Title");
		Play.Frames(1, "Down");
		Play.Frames(1);
		Play.Frames(1, "Attack");
		Assert.Equal("Main", Application.loadedLevelName);
	}

	[Fact]
	public void NewRunResetsTheLastRunAndStacksTheTower() {
		GM.fuel = 3; GM.maxFuel = 96; GM.zDamageUG = 4; GM.defenseUG = 2;
		GM.gameOver = true; GM.gameClear = true; GM.playerIsInShop = true; Time.timeScale = 0;
		Play.Load("Main");
		Play.Frames(1);
		Assert.Equal(64, GM.fuel);
		Assert.Equal(64, GM.maxFuel);
		Assert.Equal(0, GM.zDamageUG + GM.defenseUG);
		Assert.False(GM.gameOver || GM.gameClear || GM.playerIsInShop);
		Assert.Equal(1, Time.timeScale);
		float[] heights = Play.All<AreaGenerator>().Select(a => a.transform.position.y).OrderBy(y => y).ToArray();
		// The sections sit at i × 102.4 for i from 0 to 15, each 16 rows of 6.4, compared one by
		// one to a thousandth.
		Assert.Equal(Enumerable.Range(0, 16).Select(i => i * 102.4f), heights, new Near());
	}
}

/// <summary>Floats equal to a thousandth.</summary>
class Near : System.Collections.Generic.IEqualityComparer<float> {
	public bool Equals(float a, float b) { return System.Math.Abs(a - b) < 1e-3f; }
	/// <summary>
	/// Every float hashes to 0, so values within the tolerance never hash apart and Equals alone
	/// decides.
	/// </summary>
	public int GetHashCode(float f) { return 0; }
}
