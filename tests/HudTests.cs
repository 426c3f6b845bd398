/*
 * Checks the HUD and the run state in GM: taking items, fuel limits, the floor counter, difficulty
 * by floor, the speedrun timer and the tutorial exit. Each test starts from Play.EmptyMain or
 * Play.Load, steps frames with buttons held, and reads GM's static fields and the TextMesh texts
 * of HUD objects. Those static fields keep their values from one test to the next, so a test that
 * sets a flag such as gameClear sets it back before it ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests {
	/// <summary>
	/// Looks the HUD object up by name on each call, so a call reads the text as it is at that
	/// moment.
	/// </summary>
	static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

	/// <summary>Puts the item where the player stands and holds Down on it.</summary>
	static void Take(string item) {
		Play.Spawn("Prefabs/Items/" + item, 6.4f, 1.6f);
		Play.Frames(2, "Down");
	}

	[Fact]
	public void HoldingDownOnItemsTakesThemAndTheirPack() {
		Play.EmptyMain();
		// Taking ZDMG raises zDamageUG from 0 to 1, shows +1 on the HUD object of that name,
		// removes the item's clone and plays audio source 3.
		Take("ZDMG");
		Assert.Equal(1, GM.zDamageUG);
		Assert.Equal("+1", Text("ZDMG"));
		Assert.Equal(0, Play.Count("ZDMG"));
		Assert.True(SE.audioSources[3].isPlaying);

		// Fuel trace: ENR adds 16 (40 → 56), ENR_HALF adds 8 (56 → 64, the starting maximum), and
		// MAXE raises maxFuel by 8, from 64 to 72.
		GM.fuel = 40;
		Take("ENR");
		Assert.Equal(56, GM.fuel);
		Take("ENR_HALF");
		Assert.Equal(64, GM.fuel);
		Take("MAXE");
		Assert.Equal(72, GM.maxFuel);

		// The EnergyShop chunk above the player has three items after its first frame. Holding
		// Down takes all three, and the ItemPack that holds them goes as well.
		Play.Spawn("Prefabs/Chunks/EnergyShop", 6.4f, 3.2f);
		Play.Frames(1);
		Assert.Equal(3, Play.All<ItemBehavior>().Length);
		Play.Frames(2, "Down");
		Assert.Empty(Play.All<ItemBehavior>());
		Assert.Null(GameObject.Find("ItemPack"));
	}

	[Fact]
	public void UpgradesStopAtFourItemsFarBelowVanishAndFuelStaysInBounds() {
		Play.EmptyMain();
		// With defenseUG already at 4, the DEF item vanishes without being taken, while the XRNG
		// at the same height stays. The DEF HUD text keeps +4 and takes the colour checked below.
		GM.defenseUG = 4;
		Play.Spawn("Prefabs/Items/DEF", 20, 1.6f);
		Play.Spawn("Prefabs/Items/XRNG", 30, 1.6f);
		Play.Frames(2);
		Assert.Equal(0, Play.Count("DEF"));
		Assert.Equal(1, Play.Count("XRNG"));
		TextMesh def = GameObject.Find("DEF").GetComponent<TextMesh>();
		Assert.Equal("+4", def.text);
		Assert.Equal(new[] { 0f, 64 / 255f, 128 / 255f }, new[] { def.color.r, def.color.g, def.color.b });

		// Raising maxPlayerY to 60 puts these low items far below the best height. After two
		// frames, one XRNG and the XDMG at 8.9 are left.
		GM.maxPlayerY = 60;
		Play.Spawn("Prefabs/Items/XRNG", 40, 8.7f);
		Play.Spawn("Prefabs/Items/XDMG", 50, 8.9f);
		Play.Frames(2);
		Assert.Equal(1, Play.Count("XRNG"));
		Assert.Equal(1, Play.Count("XDMG"));

		// Fuel is held within 0 to maxFuel on every frame: 90 falls back to 64, and −3 rises to 0.
		GM.fuel = 90;
		Play.Frames(1);
		Assert.Equal(64, GM.fuel);
		GM.fuel = -3;
		Play.Frames(1);
		Assert.Equal(0, GM.fuel);
	}

	[Fact]
	public void HudShowsFloorFuelGaugesAndBlinksTheNoFuelSign() {
		Play.EmptyMain();
		Assert.Equal("1F", Text("FloorText"));
		// Each gauge's width is a hundredth of its value: fuel 32 gives 0.32, and maxFuel 64 gives
		// a back of 0.64.
		GM.fuel = 32;
		Play.Frames(1);
		Assert.Equal(0.32f, GameObject.Find("FuelGauge").transform.localScale.x, 4);
		Assert.Equal(0.64f, GameObject.Find("FuelGaugeBack").transform.localScale.x, 4);
		Renderer sign = GameObject.Find("NoFuel").renderer;
		Assert.False(sign.enabled);
		// Fuel is set to 1 before each of 50 frames. The sign must be on for 20 to 30 of them and
		// change state exactly twice, counted frame against frame before, so it blinks in long
		// spans rather than every frame.
		var shown = Enumerable.Range(0, 50).Select(i => { GM.fuel = 1; Play.Frames(1); return sign.enabled; }).ToArray();
		Assert.InRange(shown.Count(s => s), 20, 30);
		Assert.Equal(2, shown.Skip(1).Where((s, i) => s != shown[i]).Count());

		// The height 257.6 is 40.125 floor heights above 0.8, which makes floor 41 by the rule
		// traced below.
		Play.Hold(6.4f, 6.4f * 40 + 1.6f);
		Play.Frames(1);
		Assert.Equal("41F", Text("FloorText"));
	}

	[Fact]
	public void FloorIsCountedFromTheHeight() {
		Play.EmptyMain();
		// The cases fit floor = ⌊(y − 0.8) / 6.4⌋ + 1. Then 7.15 gives ⌊0.99⌋ + 1 = 1, 7.25 gives
		// 2, 0.79 gives ⌊−0.002⌋ + 1 = 0, and 6.4 × 255 + 0.8 gives 256.
		foreach (var (y, floor) in new[] { (0.79f, 0), (0.8f, 1), (7.15f, 1), (7.25f, 2), (6.4f * 255 + 0.8f, 256) }) {
			Play.Hold(6.4f, y);
			Play.Frames(1);
			Assert.Equal(floor, GM.playerFloor);
		}
	}

	[Fact]
	public void DifficultyRisesInsideEachZoneAndDropsAtItsEdge() {
		// Inside a zone of 64 floors, each floor adds 0.005: 0.085 + 63 × 0.005 = 0.4 at floor 64.
		// Zones start at 0.085, 0.165 and 0.205, and floors 129 and 193 both start at 0.205, so
		// the last two zones share one curve.
		Assert.Equal(0.085f, GM.getDifficulty(1), 4);
		Assert.Equal(0.4f, GM.getDifficulty(64), 4);
		Assert.Equal(0.165f, GM.getDifficulty(65), 4);
		Assert.Equal(0.48f, GM.getDifficulty(128), 4);
		Assert.Equal(0.205f, GM.getDifficulty(129), 4);
		Assert.Equal(0.205f, GM.getDifficulty(193), 4);
		Assert.Equal(0.52f, GM.getDifficulty(256), 4);
	}

	[Fact]
	public void SpeedrunStartsWithSBeforeFloorTwoAndTimesFromThereToTheClear() {
		Play.EmptyMain();
		Assert.Equal("PRESS [S] TO START SPEEDRUN", Text("TimerText").Trim());
		// At y 8 the player is on floor 2. There, S only removes the SpeedrunStarter, and speedrun
		// mode stays off.
		Play.Hold(6.4f, 8);
		Play.Frames(1);
		Play.Frames(1, "S");
		Assert.Null(GameObject.Find("SpeedrunStarter"));
		Assert.False(GM.speedrunMode);

		// Pressing S on floor 1 turns speedrun mode on. The clock reads 00:00 after 50 frames and
		// 00:02 after 160. It stops once gameClear is set, so 100 more frames leave 00:02.
		Play.EmptyMain();
		Play.Frames(1, "S");
		Assert.True(GM.speedrunMode);
		Play.Frames(50);
		Assert.Equal("TIME 00:00", Text("TimerText"));
		Play.Hold(6.4f, 8);
		Play.Frames(110);
		Assert.Equal("TIME 00:02", Text("TimerText"));
		GM.gameClear = true;
		Play.Frames(100);
		Assert.Equal("TIME 00:02", Text("TimerText"));
		// GM keeps its fields between tests, so the flag is set back here.
		GM.gameClear = false;
	}

	[Fact]
	public void TutorialBuildsNoTowerAndItsExitLeadsToTitle() {
		// The tutorial sets tutorialMode and builds no AreaGenerator. Standing on the exit at x
		// 12.8 changes nothing until Down is held, which loads Title.
		Play.Load("Tutorial");
		Play.Frames(1);
		Assert.True(GM.tutorialMode);
		Assert.Empty(Play.All<AreaGenerator>());
		Play.Player.transform.position = new Vector3(12.8f, 1.6f, 0);
		Play.Frames(1);
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Play.Frames(1, "Down");
		Assert.Equal("Title", Application.loadedLevelName);
	}
}
