/*
 * Checks the player and combat: running, turning, jump height by hold, the jetpack, moving floors,
 * stairs, attack reach and shot life, hit points, damage with defence and invincibility, death,
 * and the game over and clear windows. Each case reloads Main through Play.EmptyMain, places
 * prefabs by resource path, holds buttons for a set number of frames, and reads GM's static fuel
 * and flags, SE's audio sources by index, and object positions. The player starts at x 6.4, y 1.6
 * with 64 fuel, and the checks count from those values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests {
	static GameObject Player { get { return Play.Player; } }
	/// <summary>
	/// Play.Player is looked up each time, so this reads the player of whichever level is loaded at
	/// that moment.
	/// </summary>
	static Vector2 Velocity { get { return Player.rigidbody2D.velocity; } }

	/// <summary>
	/// Each call starts from a freshly loaded Main, holds Up for the given frames, then takes the
	/// greatest y over the next 80 frames.
	/// </summary>
	static float HighestJump(int heldFrames) {
		Play.EmptyMain();
		Play.Frames(heldFrames, "Up");
		float top = 0;
		for (int i = 0; i < 80; i++) {
			Play.Frames(1);
			top = System.Math.Max(top, Player.transform.position.y);
		}
		return top;
	}

	[Fact]
	public void RunsTurnsJumpsByHoldAndFiresTheJetpackInTheAir() {
		Play.EmptyMain();
		// Ten frames of Right move the player 2.4, so running covers 0.24 a frame. A localScale.x
		// of 1 faces right, and −1 faces left.
		Play.Frames(10, "Right");
		Assert.Equal(6.4f + 2.4f, Player.transform.position.x, 2);
		Assert.Equal(1, Player.transform.localScale.x);
		Play.Frames(1, "Left");
		Assert.Equal(-1, Player.transform.localScale.x);

		// A 20-frame hold must climb more than 2 above a 5-frame hold, and above 7.2.
		Assert.True(HighestJump(20) > HighestJump(5) + 2);
		Assert.True(HighestJump(20) > 7.2f);

		// Up is held for 10 frames, then released for 10, so the player is in the air when Up is
		// held again. That fires the jetpack, which must spend 1 to 8 fuel over 25 frames, lift
		// the player by more than 2, and play source 2.
		Play.EmptyMain();
		Play.Frames(10, "Up");
		Play.Frames(10);
		float y = Player.transform.position.y;
		Play.Frames(25, "Up");
		Assert.InRange(GM.fuel, 64 - 16 * 0.5f, 63);
		Assert.True(Player.transform.position.y > y + 2);
		Assert.True(SE.audioSources[2].isPlaying);
	}

	[Fact]
	public void RidesAMovingFloor() {
		Play.EmptyMain();
		// The SlideFloor's Strip moves by itself. After 8 frames with no button held, both it and
		// the player must be more than 0.3 from x 6.4, on the same side, so the player has been
		// carried.
		GameObject floor = Play.Spawn("Prefabs/Chunks/SlideFloor", 6.4f, 3.2f).transform.FindChild("Strip").gameObject;
		Play.Frames(8);
		float moved = floor.transform.position.x - 6.4f;
		Assert.True(Mathf.Abs(moved) > 0.3f);
		Assert.Equal(Mathf.Sign(moved), Mathf.Sign(Player.transform.position.x - 6.4f));
		Assert.True(Mathf.Abs(Player.transform.position.x - 6.4f) > 0.3f);
	}

	[Fact]
	public void StairsCarryThePlayerAFloorUpAndDownHiddenAndUntouchable() {
		Play.EmptyMain();
		// A WindowFloor one floor up, Stairs at the player's spot and a NeedleUp between them.
		// Down enters the stairs, which hides the player, turns off each of its colliders and
		// plays source 7.
		Play.Spawn("Prefabs/Chunks/WindowFloor", 6.4f, 9.6f);
		Play.Spawn("Prefabs/Objects/Stairs", 6.4f, 0);
		Play.Spawn("Prefabs/Objects/NeedleUp", 6.4f, 4.8f);
		Play.Frames(1, "Down");
		Assert.False(Player.renderer.enabled);
		Assert.All(Player.GetComponents<Collider2D>(), c => Assert.False(c.enabled));
		Assert.True(SE.audioSources[7].isPlaying);
		// After 60 frames the player is at y 8, 6.4 above the start. Full fuel shows the needle on
		// the way did no harm. Down again takes the player back to 1.6.
		Play.Frames(60);
		Assert.Equal(8, Player.transform.position.y, 1);
		Assert.True(Player.renderer.enabled);
		Assert.Equal(64, GM.fuel);
		Play.Frames(1, "Down");
		Play.Frames(60);
		Assert.Equal(1.6f, Player.transform.position.y, 1);
		Assert.Equal(64, GM.fuel);
	}

	[Fact]
	public void AttacksHurtWhatHasHitPoints() {
		Play.EmptyMain();
		// A Box has 4 hit points, as the expected values write out. With zRangeUG 2 the close
		// attack reaches the box at 8.2, and with zDamageUG 1 it leaves 1, so it deals 3.
		GM.zDamageUG = 1;
		GM.zRangeUG = 2;
		HitPointSystem box = Play.Spawn("Prefabs/Objects/Box", 8.2f, 1.6f).GetComponent<HitPointSystem>();
		Play.Frames(1);
		Play.Frames(1, "Attack");
		Play.Frames(1);
		Assert.Equal(4 - 3, box.hp);
		Assert.True(SE.audioSources[8].isPlaying);

		Play.EmptyMain();
		// The shot (Attack2) costs one fuel (64 → 63). With xDamageUG 2 it deals 4 to the box at x
		// 11 within 15 frames.
		GM.xDamageUG = 2;
		box = Play.Spawn("Prefabs/Objects/Box", 11, 1.6f).GetComponent<HitPointSystem>();
		Play.Frames(1);
		Play.Frames(1, "Attack2");
		Assert.Equal(63, GM.fuel);
		Play.Frames(15);
		Assert.Equal(4 - 4, box.hp);
	}

	[Fact]
	public void ReachAndShotLifeGrowWithUpgradesAndAShotNeedsMoreThanOneFuel() {
		// For upgrades 0 and 2, the close attack appears (2 + upgrade) × 0.2 ahead of x 6.4, at
		// 6.8 and 7.2. The shot lasts (2 + upgrade) × 7.5 frames, 15 and 30, give or take one.
		// Because the loop waits until no PlayerAttack is left, the 15-frame wait lets the close
		// attack end before the shot is timed.
		foreach (int upgrade in new[] { 0, 2 }) {
			Play.EmptyMain();
			GM.zRangeUG = upgrade;
			GM.xRangeUG = upgrade;
			Play.Frames(1, "Attack");
			Assert.Equal(6.4f + (2 + upgrade) * 0.2f, Play.All<PlayerAttack>().Single().transform.position.x, 3);
			Play.Frames(15);
			Play.Frames(1, "Attack2");
			int frames = 0;
			while (Play.All<PlayerAttack>().Length > 0) { Play.Frames(1); frames++; }
			Assert.InRange(frames, (2 + upgrade) * 7.5f - 1, (2 + upgrade) * 7.5f + 1);
		}
		// With 1 fuel, Attack2 makes no attack and spends nothing, so a shot needs more than one
		// fuel.
		GM.fuel = 1;
		Play.Frames(20);
		Play.Frames(1, "Attack2");
		Assert.Empty(Play.All<PlayerAttack>());
		Assert.Equal(1, GM.fuel);
	}

	[Fact]
	public void HitsTakeHitPointsKnockBackBlinkShowTheDamageAndBurstAtZero() {
		Play.EmptyMain();
		// The needle at 9.5, left of the box at 10, takes 2 (4 → 2) and knocks the box right and
		// up, away from the needle. The box then blinks within 14 frames, and a DamageNum shows 2.
		GameObject box = Play.Spawn("Prefabs/Objects/Box", 10, 1.6f);
		Play.Spawn("Prefabs/Objects/NeedleUp", 9.5f, 1.6f);
		Play.Frames(1);
		Assert.Equal(2, box.GetComponent<HitPointSystem>().hp);
		Assert.True(box.rigidbody2D.velocity.x > 0 && box.rigidbody2D.velocity.y > 0);
		Assert.True(SE.audioSources[5].isPlaying);
		var shown = Enumerable.Range(0, 14).Select(i => { Play.Frames(1); return box.renderer.enabled; }).ToArray();
		Assert.Contains(true, shown);
		Assert.Contains(false, shown);
		Assert.Equal("2", Play.All<DamageNum>().Single().GetComponent<TextMesh>().text);

		// Damage of 2 brings hp to 0, and source 6 plays at once. One frame later the box is
		// destroyed and one Fireworks is left.
		box.GetComponent<HitPointSystem>().Damage(Vector3.zero, 2);
		Assert.True(SE.audioSources[6].isPlaying);
		Play.Frames(1);
		Assert.False(box);
		Assert.Equal(1, Play.Count("Fireworks"));
	}

	[Fact]
	public void HitSoundsOnlyNearThePlayerAndHalfOfTheDropsLeaveEnergy() {
		Play.EmptyMain();
		// The box at y 40 is far from the player at 1.6. Source 5 is stopped first, so only this
		// hit could start it, and it stays silent.
		HitPointSystem far = Play.Spawn("Prefabs/Objects/Box", 6.4f, 40).GetComponent<HitPointSystem>();
		Play.Frames(1);
		SE.audioSources[5].Stop();
		far.Damage(Vector3.zero, 1);
		Assert.False(SE.audioSources[5].isPlaying);

		// Sixty boxes at y 100, 3.2 apart, are set to 0 hp and burst. Half of them, 30, is
		// expected to leave ENR_HALF; the range 18 to 42 allows for the rolls of the seed
		// Play.Load sets.
		for (int i = 0; i < 60; i++) Play.Spawn("Prefabs/Objects/Box", 3.2f * i - 100, 100).GetComponent<HitPointSystem>().hp = 0;
		Play.Frames(2);
		Assert.InRange(Play.Count("ENR_HALF"), 18, 42);
	}

	[Fact]
	public void DamageCostsFuelByDefenceKnocksBackAndGivesInvincibility() {
		Play.EmptyMain();
		// A NeedleUp on the player costs 16 fuel without defence (64 → 48), knocks the player
		// right and up, and plays source 4. A NeedleDown placed on the player 40 frames later
		// costs nothing, so the invincibility lasts longer than that.
		Play.Spawn("Prefabs/Objects/NeedleUp", 6.4f, 1.6f);
		Play.Frames(1);
		Assert.Equal(48, GM.fuel, 3);
		Assert.True(Velocity.x > 0 && Velocity.y > 0);
		Assert.True(SE.audioSources[4].isPlaying);
		Play.Frames(40);
		Play.Spawn("Prefabs/Objects/NeedleDown", Player.transform.position.x, Player.transform.position.y);
		Play.Frames(1);
		Assert.Equal(48, GM.fuel, 3);

		Play.EmptyMain();
		GM.defenseUG = 2;
		// With defenseUG 2 the Cannon costs 12.96, which is 16 × 0.9 × 0.9.
		Play.Spawn("Prefabs/Objects/Cannon", 7.2f, 1.6f);
		Play.Frames(1);
		Assert.Equal(64 - 12.96f, GM.fuel, 3);
	}

	[Fact]
	public void AtNoFuelThePlayerDiesAndTheGameIsOver() {
		Play.EmptyMain();
		// Ten fuel is less than a needle's 16, so the hit ends the run. gameOver is set, the
		// player is hidden, a DeathEffect appears, and the PlatformerCharacter2D component is
		// removed.
		GM.fuel = 10;
		Play.Spawn("Prefabs/Objects/NeedleUp", 6.4f, 1.6f);
		Play.Frames(1);
		Assert.True(GM.gameOver);
		Assert.False(Player.renderer.enabled);
		Assert.Equal(1, Play.Count("DeathEffect"));
		Assert.Empty(Play.All<PlatformerCharacter2D>());
	}

	[Fact]
	public void GameOverFreezesShowsTheWindowSharesAndRestarts() {
		Play.EmptyMain();
		// Game over freezes time after a delay: the time scale is still 1 after 20 frames and 0 by
		// 30, with the window at y 16. T opens a share link that holds the floor out of 256 and,
		// in speedrun mode, the time. R followed by one frame restarts the run.
		GM.speedrunMode = true;
		GM.gameOver = true;
		Transform window = GameObject.Find("GameOverWindow").transform;
		Play.Frames(20);
		Assert.Equal(1, Time.timeScale);
		Play.Frames(10);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(16, window.localPosition.y);
		Play.Frames(1, "T");
		Assert.Equal("https://twitter.com/intent/tweet?text=SCORE%3A1F%2F256F%5BTIME+00%3A00%5D+%23256F", Application.openedURL);
		Play.Frames(1, "R");
		Play.Frames(1);
		Assert.Equal(1, Time.timeScale);
		Assert.False(GM.gameOver);

		// In the tutorial, game over does not freeze time or change the level, and the flag is
		// cleared again within 30 frames.
		Play.Load("Tutorial");
		Play.Frames(1);
		GM.gameOver = true;
		Play.Frames(30);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Assert.False(GM.gameOver);
	}

	[Fact]
	public void FloorTwoHundredFiftySixClearsTheGame() {
		Play.EmptyMain();
		GameObject box = Play.Spawn("Prefabs/Objects/Box", 30, 1.6f);
		// The player is held on floor 256. That sets gameClear, removes the box at x 30 and shows
		// the clear window. The share link holds 256F and no time, because Play.Load turned
		// speedrun mode off.
		Play.Hold(6.4f, 6.4f * 255 + 1.6f);
		Play.Frames(3);
		Assert.True(GM.gameClear);
		Assert.False(box);
		Assert.Equal(16, GameObject.Find("GameClearWindow").transform.localPosition.y);
		Play.Frames(1, "T");
		Assert.Equal("https://twitter.com/intent/tweet?text=SCORE%3A256F%2F256F++%23256F", Application.openedURL);
		Play.Frames(1, "R");
		Play.Frames(1);
		Assert.False(GM.gameClear);
	}
}
