/*
 * Checks the world around the player: the generated music and its pitch bends, the shop shutters
 * and their muffling filter, each enemy's movement and beat-timed fire, floors that break, drop
 * needles or slide, and the camera, background, pixel snapping and chunk sprites. Enemy tests turn
 * PlayWave off and write PlayWave.beat by hand, so an action tied to a beat happens exactly when a
 * test sets that beat. OverBeats steps through a cycle this way, and Kinds holds one check per
 * enemy, which the theory runs by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests {
	static GameObject Player { get { return Play.Player; } }

	/// <summary>Main with the music stopped, so the beat stays where a test sets it.</summary>
	static void AtBeat() {
		Play.EmptyMain();
		Play.All<PlayWave>().Single().enabled = false;
	}

	static int Bullets() { return GameObject.FindGameObjectsWithTag("EnemyAttack").Length; }

	/// <summary>Runs each beat of a cycle for two frames and gives back what each beat added.</summary>
	static int[] OverBeats(int beats, Func<int> count) {
		// Gives one entry per beat, so a sum counts what appeared over the cycle and the non-zero
		// entries show which beats acted. Something that vanishes within the same two frames
		// lowers that beat's difference.
		return Enumerable.Range(0, beats).Select(b => { PlayWave.beat = b; int before = count(); Play.Frames(2); return count() - before; }).ToArray();
	}

	[Fact]
	public void MusicPlaysTwoVoicesAtTempoByFloorAndGeneratesEachMeasure() {
		Play.EmptyMain();
		MusicGenerator music = Play.All<MusicGenerator>().Single();
		var audio = new List<float>();
		// Engine.Frame returns that frame's audio samples, gathered here over 150 frames. By then
		// the tempo is 361, measureNum is 1, and some entry of freqScore[1, 64..127] holds a note.
		for (int i = 0; i < 150; i++) audio.AddRange(Engine.Frame());
		Assert.Equal(361, music.tempo);
		// Each voice is a square wave of 0.05: at times both sound together.
		Assert.Contains(0.1f, audio.Select(s => (float)Math.Round(Math.Abs(s), 2)));
		Assert.Equal(1, music.measureNum);
		Assert.Contains(Enumerable.Range(64, 64), i => music.freqScore[1, i] != 0);

		GM.teslaAttacking = true;
		// The Select is lazy, so its frames run only as Assert.Contains enumerates it. At least
		// one frame with teslaAttacking set must bend the pitch by more than 0.001 away from 1.
		var bends = Enumerable.Range(0, 10).Select(i => { GM.teslaAttacking = true; Play.Frames(1); return music.pitchBend; });
		Assert.Contains(bends, b => Math.Abs(b - 1) > 0.001f);
	}

	[Fact]
	public void MeasuresFollowZoneKeyFuelAndTheTutorialPattern() {
		Play.Load("Tutorial");
		Play.Frames(1);
		MusicGenerator music = Play.All<MusicGenerator>().Single();
		// GenerateMeasure is called directly to fill the tutorial's score.
		music.GenerateMeasure();
		// The tutorial holds each chord root (F, C, G, A...) for four steps, then rests four, in C.
		double f = 440 * Math.Pow(2, (6 - 34) / 12.0);
		// Scores are rounded to two places and compared with Close. f is about 87.31, and the next
		// root at step 8 is 440 × 2^(−33/12), about 65.41.
		Assert.Equal(new[] { f, f, f, f, 0, 0, 0, 0 }, Enumerable.Range(0, 8).Select(i => Math.Round(music.freqScore[0, i], 2)).ToArray(), new Close());
		Assert.Equal(440 * Math.Pow(2, (1 - 34) / 12.0), music.freqScore[0, 8], 2);

		Play.EmptyMain();
		music = Play.All<MusicGenerator>().Single();
		// At floor 100 the key is c. noteProb follows fuel: 40 gives 20, and 80 gives 8.
		GM.playerFloor = 100;
		GM.fuel = 40;
		music.GenerateMeasure();
		Assert.Equal(MusicGenerator.Key.c, music.key);
		Assert.Equal(20, music.noteProb);
		// FM7's root F, one semitone up in the key of C#; the rests stay silent.
		Assert.Equal(440 * Math.Pow(2, (7 - 34) / 12.0), music.freqScore[0, 0], 2);
		Assert.Equal(0, music.freqScore[0, 1]);
		GM.fuel = 80;
		music.GenerateMeasure();
		Assert.Equal(8, music.noteProb);
	}

	[Fact]
	public void ShuttersOpenAndCloseAndTheShopMufflesTheMusic() {
		Play.EmptyMain();
		// The shop lies between the left shutter at 16 and the right one at 28, so walking right
		// from 6.4 goes into it and then out.
		Play.Spawn("Prefabs/Chunks/ShutterL", 16, 3.2f);
		Play.Spawn("Prefabs/Chunks/ShutterR", 28, 3.2f);
		AudioLowPassFilter filter = GameObject.Find("MainCamera").GetComponent<AudioLowPassFilter>();
		Rigidbody2D shutter = Play.All<ShutterSensor>().Single(s => !s.isRight).shutter.rigidbody2D;
		// Thirty-six frames at 0.24 a frame bring the player to about 15.0, where the left shutter
		// rises. Forty more put the player in the shop, with that shutter falling and the low-pass
		// filter on; 20 frames later the cutoff is 2000. After leaving, 40 frames turn the filter
		// off, and its cutoff is between 4440 and 4540.
		Play.Frames(36, "Right");
		Assert.True(shutter.velocity.y > 0);
		Play.Frames(40, "Right");
		Assert.True(GM.playerIsInShop);
		Assert.True(shutter.velocity.y < 0);
		Assert.True(filter.enabled);
		Play.Frames(20);
		Assert.Equal(2000, filter.cutoffFrequency);
		Play.Frames(30, "Right");
		Assert.False(GM.playerIsInShop);
		Play.Frames(40);
		Assert.False(filter.enabled);
		Assert.InRange(filter.cutoffFrequency, 4440, 4540);
		// After 106 frames of Right the player is near 31.8. Walking left 25 frames reaches about
		// 25.8, inside the shop, and 50 more reach about 13.8, past the left shutter.
		Play.Frames(25, "Left");
		Assert.True(GM.playerIsInShop);
		Play.Frames(50, "Left");
		Assert.False(GM.playerIsInShop);
	}

	/// <summary>
	/// Maps each theory case to its check. Chases and Turns hold the shared patterns; the other
	/// checks are written out here.
	/// </summary>
	static readonly Dictionary<string, Action> Kinds = new Dictionary<string, Action> {
		["Drone"] = () => Chases("Host/Drone", 8, 4),
		["BigDrone"] = () => Chases("Prefabs/Objects/BigDrone", 8, 1.6f),
		["BigDroneC"] = () => Chases("Prefabs/Objects/BigDroneC", 8, 2),
		["Sweeper"] = () => Chases("Host/Sweeper", 8, 1.6f),
		["Rabbit"] = () => {
			AtBeat();
			// Beats 0 to 15 are set one frame each. A hop shows as upward velocity, after which
			// the beat moves on and 60 frames let the rabbit land. Exactly one beat of 16 makes it
			// hop, and it ends left of 16, toward the player.
			GameObject rabbit = Play.Spawn("Host/Rabbit", 16, 1.4f);
			Play.Frames(2);
			int hops = 0;
			for (int b = 0; b < 16; b++) {
				PlayWave.beat = b;
				Play.Frames(1);
				if (rabbit.rigidbody2D.velocity.y <= 0) continue;
				hops++;
				PlayWave.beat = b + 1;
				Play.Frames(60);
			}
			Assert.Equal(1, hops);
			Assert.True(rabbit.transform.position.x < 16);
		},
		["Tall"] = () => Turns("Prefabs/Objects/Tall"),
		["TeslaMove"] = () => Turns("Prefabs/Objects/TeslaMove"),
		["Cannon"] = () => {
			AtBeat();
			Play.Spawn("Prefabs/Objects/Cannon", 16, 1.6f);
			Play.Spawn("Prefabs/Objects/CannonC", 30, 1.6f);
			// Over a 32-beat cycle, the Cannon and the CannonC fire 2 + 6 bullets between them.
			Assert.Equal(2 + 6, OverBeats(32, Bullets).Sum());
		},
		["TallC"] = () => {
			AtBeat();
			Play.Spawn("Prefabs/Objects/TallC", 16, 2.8f);
			// TallC fires on two beats of 32, three bullets on each.
			Assert.Equal(new[] { 3, 3 }, OverBeats(32, Bullets).Where(n => n > 0));
		},
		["Tesla"] = () => {
			AtBeat();
			Play.Spawn("Prefabs/Objects/Tesla", 16, 2.8f);
			Collider2D spark = Play.All<TeslaAttack>().Single().collider2D;
			// The spark's collider is on for 16 of 32 beats, checked one frame after each beat is
			// set.
			Assert.Equal(16, Enumerable.Range(0, 32).Count(b => { PlayWave.beat = b; Play.Frames(1); return spark.enabled; }));
		},
		["Spawner"] = () => {
			AtBeat();
			Play.Spawn("Prefabs/Objects/SpawnerC", 16, 1.6f);
			Play.Spawn("Prefabs/Objects/Spawner", 40, 1.6f);
			// Over 32 beats the two spawners add one Sweeper between them and no Drone. With 49
			// more Sweepers held still at y 14, 0.3 apart from x −5, another 32 beats add none.
			Assert.Equal(1, OverBeats(32, () => Play.Count("Sweeper")).Sum());
			Assert.Equal(0, Play.Count("Drone"));
			for (int i = 0; i < 49; i++) Play.Spawn("Host/Sweeper", 0.3f * i - 5, 14).rigidbody2D.isKinematic = true;
			Assert.Equal(0, OverBeats(32, () => Play.Count("Sweeper")).Sum());
		},
		["Bullet"] = () => {
			// Runs with no AtBeat. Its scale turns the bullet to face left; it covers 8 in 50
			// frames and is destroyed by frame 155.
			GameObject bullet = Play.Spawn("Host/Bullet", 20, 3);
			bullet.transform.localScale = new Vector3(-1, 1, 1);
			Play.Frames(50);
			Assert.Equal(20 - 8, bullet.transform.position.x, 1);
			Play.Frames(105);
			Assert.False(bullet);
		},
		["AutoKill"] = () => {
			// After one frame the Sweeper 13.6 from the player remains, and the one 23.6 away is
			// destroyed.
			GameObject near = Play.Spawn("Host/Sweeper", 20, 1.6f), far = Play.Spawn("Host/Sweeper", 30, 1.6f);
			Play.Frames(1);
			Assert.True(near);
			Assert.False(far);
		},
	};

	/// <summary>
	/// The enemy starts dx to the right of the player and dy high. After 25 frames it must have
	/// moved more than 0.3 toward the player and face −1.
	/// </summary>
	static void Chases(string path, float dx, float dy) {
		Play.EmptyMain();
		GameObject enemy = Play.Spawn(path, 6.4f + dx, dy);
		Play.Frames(25);
		Assert.True(enemy.transform.position.x < 6.4f + dx - 0.3f);
		Assert.Equal(-1, enemy.transform.localScale.x);
	}

	static void Turns(string path) {
		Play.EmptyMain();
		// The walker starts at x 48, 2.8 high. It ends between 49.5 and 51.2 at the same height,
		// facing left, and 30 frames later it has walked back left of 49.5.
		GameObject walker = Play.Spawn(path, 48, 2.8f);
		// At the ledge (about 1.3 s in) it stands still until it turns a second later.
		Play.Frames(80);
		Assert.Equal(0, walker.rigidbody2D.velocity.x);
		Play.Frames(50);
		Assert.InRange(walker.transform.position.x, 49.5f, 51.2f);
		Assert.Equal(2.8f, walker.transform.position.y, 2);
		Assert.Equal(-1, walker.transform.localScale.x);
		Play.Frames(30);
		Assert.True(walker.transform.position.x < 49.5f);
	}

	[Theory]
	[InlineData("Drone")] [InlineData("BigDrone")] [InlineData("BigDroneC")] [InlineData("Sweeper")] [InlineData("Rabbit")]
	[InlineData("Tall")] [InlineData("TeslaMove")] [InlineData("Cannon")] [InlineData("TallC")] [InlineData("Tesla")]
	[InlineData("Spawner")] [InlineData("Bullet")] [InlineData("AutoKill")]
	public void EnemiesMoveAndFireOnTheirBeat(string kind) {
		// EmptyMain runs for every case: the Bullet and AutoKill checks rely on it, and the other
		// checks load their own level as well.
		Play.EmptyMain();
		Kinds[kind]();
	}

	[Fact]
	public void FloorsBreakUnderHeavyLandingsDropNeedlesAndSlideByTheBeat() {
		Play.EmptyMain();
		Transform unstable = Play.Spawn("Prefabs/Chunks/UnstableFloor", 20, 9.6f).transform.FindChild("Strip");
		Player.transform.position = new Vector3(20, 8.05f, 0);
		Play.Frames(30);
		Assert.Equal(8, Player.transform.position.y, 1);
		Assert.NotNull(unstable.GetComponent<HingeJoint2D>());
		Player.transform.position = new Vector3(20, 12, 0);
		Play.Frames(30);
		Assert.Null(unstable.GetComponent<HingeJoint2D>());
		Assert.True(unstable.GetComponent<PixelBase>().enabled);
		Assert.True(unstable.position.y < 6.8f);

		Play.EmptyMain();
		Play.Spawn("Prefabs/Objects/NeedleDrop", 12, 0.8f);
		// Twenty-two frames at 0.24 take the player from 6.4 to about 11.7, under the NeedleDrop
		// at 12. Within 50 more frames the needle costs 16 fuel (64 → 48).
		Play.Frames(22, "Right");
		Play.Frames(50);
		Assert.Equal(48, GM.fuel, 3);

		AtBeat();
		// Placed at x −20, away from the player. The strip's direction after beat 0 must reverse
		// after beat 16.
		Rigidbody2D slide = Play.Spawn("Prefabs/Chunks/SlideFloor", -20, 3.2f).transform.FindChild("Strip").rigidbody2D;
		PlayWave.beat = 0;
		Play.Frames(2);
		float first = slide.velocity.x;
		PlayWave.beat = 16;
		Play.Frames(4);
		Assert.Equal(-Math.Sign(first), Math.Sign(slide.velocity.x));
	}

	/// <summary>
	/// OnRenderObject sees the position used for drawing, which the test compares with the one kept
	/// in the transform.
	/// </summary>
	class Probe : MonoBehaviour {
		public Vector3 drawn;
		void OnRenderObject() { drawn = transform.localPosition; }
	}

	[Fact]
	public void CameraFollowsBackgroundScrollsAndPixelBaseDrawsOnAGrid() {
		Play.EmptyMain();
		Player.transform.position = new Vector3(10, 5, 0);
		Play.Frames(1);
		Vector3 at = Player.transform.position;
		// The camera sits on the player. The background moves by −0.1 of the player's position and
		// stays at depth 10.
		Assert.Equal(at.x, GameObject.Find("MainCamera").transform.position.x, 4);
		Assert.Equal(at.y, GameObject.Find("MainCamera").transform.position.y, 4);
		Vector3 back = GameObject.Find("Background").transform.localPosition;
		Assert.Equal(new[] { -at.x * 0.1f, -at.y * 0.1f, 10 }, new[] { back.x, back.y, back.z });

		var pixel = new GameObject("Pixel");
		Probe probe = pixel.AddComponent<Probe>();
		pixel.AddComponent<PixelBase>();
		// PixelBase draws on a 0.1 grid and then puts the exact position back. 1.234 draws at 1.2,
		// and −2.349 at −2.3, so negatives are not rounded down, which would give −2.4.
		pixel.transform.position = new Vector3(1.234f, -2.349f, 0);
		Play.Frames(1);
		Assert.Equal(new[] { 1.2f, -2.3f }, new[] { probe.drawn.x, probe.drawn.y });
		Assert.Equal(new[] { 1.234f, -2.349f }, new[] { pixel.transform.position.x, pixel.transform.position.y });
	}

	[Fact]
	public void ChunkSpriteIsPickedFromTheSheetByNumber() {
		var chunk = new GameObject("Chunk");
		chunk.AddComponent<SpriteRenderer>();
		ChunkBehavior behavior = chunk.AddComponent<ChunkBehavior>();
		// Scenes.Install, which Play.Load also calls, runs before ChangeSprite. Sprite 3 of the
		// sheet is named Chunk_3.
		Scenes.Install();
		behavior.ChangeSprite(3);
		Assert.Equal("Chunk_3", chunk.GetComponent<SpriteRenderer>().sprite.name);
	}
}

/// <summary>
/// Treats doubles as equal within 0.01. Every value hashes to 0, so close values never hash apart.
/// </summary>
class Close : IEqualityComparer<double> {
	public bool Equals(double a, double b) { return Math.Abs(a - b) < 0.01; }
	public int GetHashCode(double d) { return 0; }
}
