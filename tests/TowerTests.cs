/*
 * Checks how AreaGenerator builds the tower. Each section is a grid of 8 columns by 16 rows of
 * chunks: walls on both sides, a shop zone of two rows, an open bottom, a marker row at floor 64,
 * and two stairs. Sections are built near the player and emptied far away. The test also checks
 * what floor chunks roll and what item shops offer. Map turns a built section into its grid of
 * chunk names, which the first test checks cell by cell, and Section finds a section by its
 * height.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TowerTests {
	static readonly string[] Area1 = { "Floor", "StepFloor", "UnstableFloor", "ShortFloorL", "ShortFloorR" };
	static readonly string[] Zone = { "ShutterL", "ShutterR", "WallFloorL", "WallFloorR", "ItemShop", "WindowFloor", "EnergyShop", "ShopEntranceL", "ShopEntranceR" };

	/// <summary>The chunk names of a built section by column and row, null where the cell is empty.</summary>
	static string[,] Map(AreaGenerator area) {
		var map = new string[8, 16];
		foreach (Transform chunk in area.transform) {
			// Children placed off depth 0 are not chunks of the grid and are skipped.
			if (chunk.position.z != 0) continue;
			// Column = round((x − 6.4) / 12.8 + 4): −44.8 gives 0, 6.4 gives 4, and 44.8 gives 7.
			// A chunk outside columns 0 to 7 would throw.
			int x = Mathf.RoundToInt((chunk.position.x - 6.4f) / 12.8f + 4);
			// Row = round((local y − 3.2) / 6.4): 3.2 gives row 0, and 99.2 gives row 15.
			int y = Mathf.RoundToInt((chunk.localPosition.y - 3.2f) / 6.4f);
			map[x, y] = chunk.name.Replace("(Clone)", "");
		}
		return map;
	}

	static AreaGenerator Section(int index) {
		// Section i lies at y i × 102.4. Single throws unless exactly one generator rounds to that
		// index.
		return Play.All<AreaGenerator>().Single(a => Mathf.RoundToInt(a.transform.position.y / 102.4f) == index);
	}

	[Fact]
	public void SectionMapHasWallsGapsASafetyZoneAnOpenBottomAndMarkerFloor() {
		Play.Load("Main");
		Play.Frames(1);
		// Section 0 is built at the start. For section 3 the player is held at 358.4 (3.5 ×
		// 102.4), its middle, so that it gets built.
		foreach (int index in new[] { 0, 3 }) {
			if (index == 3) {
				Play.Hold(6.4f, 358.4f);
				Play.Frames(1);
			}
			string[,] map = Map(Section(index));
			// The zone row is the one with an ItemShop in column 3 or 4. Single fails if no row,
			// or more than one, has it.
			int zoneRow = Enumerable.Range(0, 16).Single(y => map[3, y] == "ItemShop" || map[4, y] == "ItemShop");
			for (int y = 0; y < 16; y++) {
				Assert.Equal("WallR", map[0, y]);
				Assert.Equal("WallL", map[7, y]);
				var inner = Enumerable.Range(1, 6).Select(x => map[x, y]).ToArray();
				// Row 15 of section 3, the 64th row of the tower, is all _64F. Row 0 of section 0
				// is empty, and each row outside the zone's two rows keeps at least one gap.
				if (index == 3 && y == 15) Assert.All(inner, name => Assert.Equal("_64F", name));
				else if (index == 0 && y == 0) Assert.All(inner, Assert.Null);
				else if (y < zoneRow || y > zoneRow + 1) Assert.Contains(null, inner);
				Assert.All(inner, name => Assert.True(name == null || Area1.Contains(name) || Zone.Contains(name) || name == "_64F", name));
			}
			// From column 1 to 6 the zone row runs ShopEntranceR, ShutterL, the shop, ShutterR,
			// ShopEntranceL. Both halves of an EnergyShop fill the row above.
			Assert.Equal(new[] { "ShopEntranceR", "ShutterL", "ShutterR", "ShopEntranceL" }, new[] { map[1, zoneRow], map[2, zoneRow], map[5, zoneRow], map[6, zoneRow] });
			Assert.Equal(new[] { "EnergyShop", "EnergyShop" }, new[] { map[3, zoneRow + 1], map[4, zoneRow + 1] });
			Assert.Equal(2, Section(index).transform.Cast<Transform>().Count(t => t.name == "Stairs(Clone)"));
		}
	}

	[Fact]
	public void SectionsAreBuiltNearThePlayerAndRemovedAway() {
		Play.Load("Main");
		Play.Frames(1);
		// At the start the player is in section 0, so it is built and section 2 is empty. At y
		// 256, the middle of section 2, it is the other way round.
		Assert.NotEmpty(Section(0).transform.Cast<Transform>());
		Assert.Empty(Section(2).transform.Cast<Transform>());
		Play.Hold(6.4f, 256);
		Play.Frames(1);
		Assert.Empty(Section(0).transform.Cast<Transform>());
		Assert.NotEmpty(Section(2).transform.Cast<Transform>());
	}

	[Fact]
	public void FloorChunksRollTheirZonesEnemiesByDifficultyAndOnlyNeedlesAfterTheClear() {
		string[] enemies = { "NeedleUp", "NeedleDown", "SpawnerB", "Cannon", "TallB", "BigDroneB", "Tank", "Tesla" };
		string[] boxes = { "NeedleBoxUp", "Box" };
		Play.EmptyMain();
		// Floor 65 opens the second zone at difficulty 0.165: an enemy on about 26 of 100 rolls.
		for (int i = 0; i < 200; i++) Play.Spawn("Prefabs/Chunks/Floor", 12.8f * i, 6.4f * 64 + 3.2f);
		Play.Frames(1);
		// Every clone under an ObjectGenerator is something a floor rolled, and each must be an
		// enemy or a box.
		var spawned = Play.All<ObjectGenerator>().SelectMany(c => c.transform.Cast<Transform>()).Where(t => t.name.EndsWith("(Clone)"))
			.Select(t => t.name.Replace("(Clone)", "")).ToList();
		Assert.All(spawned, name => Assert.True(enemies.Contains(name) || boxes.Contains(name), name));
		int enemyCount = spawned.Count(enemies.Contains);
		// The range 80 to 132 of 400 holds the rate the comment above gives, about 104, with room
		// for the seeded rolls.
		Assert.InRange(enemyCount, 400 * 0.2, 400 * 0.33);

		Play.EmptyMain();
		// After the clear, floors at floor 201 may roll only needles. The flag is set back
		// afterwards, because GM keeps it for later tests.
		GM.gameClear = true;
		for (int i = 0; i < 100; i++) Play.Spawn("Prefabs/Chunks/Floor", 12.8f * i, 6.4f * 200 + 3.2f);
		Play.Frames(1);
		var afterClear = Play.All<ObjectGenerator>().SelectMany(c => c.transform.Cast<Transform>()).Where(t => t.name.EndsWith("(Clone)")).ToList();
		Assert.NotEmpty(afterClear);
		Assert.All(afterClear, t => Assert.StartsWith("Needle", t.name));
		GM.gameClear = false;
	}

	[Fact]
	public void ItemShopOffersThreeDifferentItemsNeverEnergy() {
		Play.EmptyMain();
		// Twenty shops give twenty separate offers. Each must hold three different items and no
		// ENR.
		for (int i = 0; i < 20; i++) Play.Spawn("Prefabs/Chunks/ItemShop", 12.8f * i, 3.2f);
		Play.Frames(1);
		foreach (ItemGenerator shop in Play.All<ItemGenerator>()) {
			// Children without an ItemBehavior give null, which the Where drops through the
			// component's bool conversion.
			var items = shop.transform.Cast<Transform>().Select(t => t.GetComponent<ItemBehavior>()).Where(i => i).Select(i => i.thisItem).ToArray();
			Assert.Equal(3, items.Distinct().Count());
			Assert.DoesNotContain(ItemBehavior.Item.ENR, items);
		}
	}
}
