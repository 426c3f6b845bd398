/*
 * Builds every prefab once, then registers the builders that Application.LoadLevel runs for Title,
 * Main and Tutorial. Engine.Frame runs a builder at the end of a frame, after it has destroyed the
 * old scene. Each object made with Make joins the scene at once. Prefab hands it to Resources.Add,
 * which takes it and its children back out, so a prefab is only cloned and never updated. The
 * static prefab fields are filled by Prefabs and wired into the player and GM each time MainLevel
 * builds a level. Private serialized fields are written through Set by reflection.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does the engine's part that Unity's asset files did: builds the levels Title, Main and Tutorial
/// and puts the prefabs under their Resources paths. The art is missing, so pictures are blank.
/// </summary>
public static class Scenes {
	/// <summary>The "Ground" layer: every walkable box is on it.</summary>
	public const int GroundLayer = 8;
	/// <summary>
	/// Filled once by Prefabs and read by MainLevel on every load; Install treats a non-null
	/// areaGenerator as proof that Prefabs has already run.
	/// </summary>
	static GameObject attack, attack2, deathEffect, areaGenerator;

	/// <summary>Builds the prefabs and names the level builders, once.</summary>
	public static void Install() {
		// A second call returns here because Resources.Add appends rather than replaces: building
		// again would make LoadAll("Sprites/Chunk") give 32 sprites instead of 16, while Load
		// would still give the first copy.
		if (areaGenerator != null) return;
		Prefabs();
		// Only the builders are stored; LoadLevel records a name, and Engine.Frame calls the
		// builder after clearing the scene and forgetting physics.
		Engine.Levels["Title"] = Title;
		Engine.Levels["Main"] = () => MainLevel(false);
		Engine.Levels["Tutorial"] = () => MainLevel(true);
	}

	/// <summary>
	/// The parent is set before the position because setting a parent keeps the world position;
	/// writing localPosition afterwards makes x and y offsets from the parent, scaled by its
	/// lossyScale.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0) {
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	static void Box(GameObject g, float width, float height, bool trigger = false) {
		var box = g.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
	}

	static GameObject Body(GameObject g, float gravityScale) {
		g.AddComponent<Rigidbody2D>().gravityScale = gravityScale;
		return g;
	}

	/// <summary>Sets a private [SerializeField] field, as the scene file would.</summary>
	static void Set(object target, string field, object value) {
		// GetField without DeclaredOnly still finds no private field of a base class, so the field
		// must be declared on the target's own type; otherwise GetField gives null and SetValue
		// throws a NullReferenceException.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	static GameObject Prefab(string path, GameObject g) {
		// The same object is returned, so callers can go on adding components to the stored
		// prefab; what they add is cloned with it.
		Resources.Add(path, g);
		return g;
	}

	static void Title() {
		var arrow = Make("Arrow");
		arrow.AddComponent<TitleMenuArrow>();
		arrow.AddComponent<AudioSource>();
	}

	/// <summary>
	/// The objects built here get their Awake and Start at the top of the next Engine.Frame, which
	/// loops until no behaviour is left unawoken or unstarted.
	/// </summary>
	static void MainLevel(bool tutorial) {
		var player = Make("Player", null, 6.4f, 1.6f);
		player.tag = "Player";
		var gunHand = Make("GunHand", player, 0.6f, 0);
		gunHand.AddComponent<Renderer>();
		// The player's 0.8 by 1.6 box reaches from 0.8 below its centre to 0.8 above, so this 0.6
		// by 0.2 trigger sits centred on its bottom edge.
		var groundCheck = Make("GroundCheck", player, 0, -0.8f);
		groundCheck.AddComponent<GroundSpeedCheck>();
		Box(groundCheck, 0.6f, 0.2f, true);
		var character = player.AddComponent<PlatformerCharacter2D>();
		character.attack = attack;
		character.attack2 = attack2;
		character.deathEffect = deathEffect;
		character.gunHand = gunHand;
		Set(character, "airControl", true);
		// 1 << 8 is 256, a mask holding only the layer that Ground and every Strip are put on.
		Set(character, "whatIsGround", (LayerMask)(1 << GroundLayer));
		player.AddComponent<Animator>();
		Body(player, 3).AddComponent<Renderer>();
		Box(player, 0.8f, 1.6f);
		Box(player, 1.2f, 1.0f);

		var gm = Make("GM").AddComponent<GM>();
		gm.areaGenerator = areaGenerator;
		gm.player = player;

		var camera = Make("MainCamera");
		camera.AddComponent<AudioLowPassFilter>();
		camera.AddComponent<CameraFollow>().player = player;
		// Children of the camera: their world position is the camera's position plus the local
		// offset, so they move whenever the camera does.
		Make("GameOverWindow", camera).AddComponent<GameOverWindow>();
		Make("GameClearWindow", camera).AddComponent<GameClearWindow>();
		var background = Make("Background", camera).AddComponent<BackGroundBehavior>();
		background.player = player;
		background.scrollSpeed = 0.1f;
		Text(camera, "FloorText", -8).AddComponent<FloorText>();
		Text(camera, "TimerText", -6).AddComponent<TimerText>();
		// Each Upgrade value gets its own text at local y 6 plus its numeric value; a value of 2,
		// for example, lands at y 8, above FloorText at -8 and TimerText at -6.
		foreach (UpgradeText.Upgrade upgrade in Enum.GetValues(typeof(UpgradeText.Upgrade))) {
			Text(camera, upgrade.ToString(), 6 + (int)upgrade).AddComponent<UpgradeText>().thisText = upgrade;
		}
		gm.fuelGaugeBack = Make("FuelGaugeBack", camera, -8, 7);
		gm.fuelGauge = Make("FuelGauge", camera, -8, 7);
		gm.noFuel = Make("NoFuel", camera, -8, 6);
		gm.noFuel.AddComponent<Renderer>();

		var se = Make("SE");
		se.AddComponent<SE>();
		// Nine AudioSource components on one object; GetComponents returns them in the order they
		// were added.
		for (int i = 0; i < 9; i++) se.AddComponent<AudioSource>();
		var music = Make("Music");
		music.AddComponent<MusicGenerator>();
		music.AddComponent<PlayWave>().MusicGeneratorObject = music;
		music.AddComponent<AudioSource>();
		Make("SpeedrunStarter").AddComponent<speedrunStarter>();
		// Centred at y 0.4 with height 0.8, the floor's top is y 0.8 and it spans x -51.2 to 51.2.
		// The player, centred at y 1.6 with half height 0.8, starts with its box resting exactly
		// on it.
		var ground = Make("Ground", null, 0, 0.4f);
		ground.layer = GroundLayer;
		Box(ground, 102.4f, 0.8f);
		if (tutorial) {
			// At x 12.8 and y 1.6, the 1.6 by 1.6 trigger stands on the ground like the player,
			// 6.4 to its right.
			var exit = Make("TutorialExit", null, 12.8f, 1.6f);
			exit.AddComponent<TutorialExit>();
			Box(exit, 1.6f, 1.6f, true);
		}
	}

	static GameObject Text(GameObject camera, string name, float y) {
		var text = Make(name, camera, -8, y);
		text.AddComponent<TextMesh>();
		return text;
	}

	/// <summary>A walkable strip whose top is the chunk's floor surface (local y -2.4).</summary>
	static GameObject Strip(GameObject chunk, float x = 0, float width = 12.8f) {
		// Centred 2.8 below the chunk with height 0.8, the strip spans -3.2 to -2.4. A short chunk
		// passes width 6.4 at x 3.2, which covers 0 to 6.4, the right half of a 12.8-wide chunk; x
		// -3.2 covers the left half.
		var strip = Make("Strip", chunk, x, -2.8f);
		strip.layer = GroundLayer;
		Box(strip, width, 0.8f);
		return strip;
	}

	static GameObject Chunk(string name, bool right, bool left) {
		var chunk = Make(name);
		var generator = chunk.AddComponent<ObjectGenerator>();
		generator.generateR = right;
		generator.generateL = left;
		return chunk;
	}

	static GameObject Item(ItemBehavior.Item kind, GameObject parent = null, float x = 0, float y = 0) {
		var item = Make(kind.ToString(), parent, x, y);
		item.AddComponent<ItemBehavior>().thisItem = kind;
		Box(item, 1.2f, 1.2f, true);
		return item;
	}

	/// <summary>Something with hit points: a body with a picture and a box.</summary>
	static GameObject Target(string name, string tag, float width, float height, float gravityScale = 1, int hp = 6) {
		var g = Make(name);
		g.tag = tag;
		var hitPoints = g.AddComponent<HitPointSystem>();
		hitPoints.hp = hp;
		hitPoints.itemDrop = true;
		Body(g, gravityScale).AddComponent<Renderer>();
		Box(g, width, height);
		return g;
	}

	/// <summary>
	/// TeslaMove and Tall receive the same four fields and the same two check points, at local (1,
	/// -1.4) and (0.8, -2.1).
	/// </summary>
	static void Walker(GameObject g, float speed, bool tesla) {
		var wallCheck = Make("WallCheck", g, 1, -1.4f);
		var floorCheck = Make("FloorCheck", g, 0.8f, -2.1f);
		if (tesla) {
			var move = g.AddComponent<TeslaMove>();
			move.wallCheck = wallCheck; move.floorCheck = floorCheck; move.whatIsGround = 1 << GroundLayer; move.speed = speed;
		} else {
			var move = g.AddComponent<Tall>();
			move.wallCheck = wallCheck; move.floorCheck = floorCheck; move.whatIsGround = 1 << GroundLayer; move.speed = speed;
		}
	}

	static void Cannon(GameObject g, GameObject bullet, int interval, bool burst) {
		var cannon = g.AddComponent<Cannon>();
		cannon.bullet = bullet;
		cannon.shootPos = new Vector2(1.2f, 0.8f);
		cannon.interval = interval;
		cannon.threePointBurst = burst;
	}

	static GameObject Tesla(string name, bool moves) {
		var tesla = Target(name, "Enemy", 1.6f, 4, 1);
		if (moves) Walker(tesla, 2, true);
		var spark = Make("TeslaAttack", tesla, 0, 2.4f);
		spark.tag = "TeslaAttack";
		spark.AddComponent<TeslaAttack>();
		spark.AddComponent<Renderer>();
		Box(spark, 1.6f, 2.4f, true);
		return tesla;
	}

	/// <summary>
	/// Tagged SpawnedEnemy with 2 hit points and an AutoKill, then stored under Host/ plus the
	/// name; the caller's AddComponent afterwards still changes the stored prefab.
	/// </summary>
	static GameObject Spawned(string name, float gravityScale) {
		var g = Target(name, "SpawnedEnemy", 1.2f, 1.2f, gravityScale, 2);
		g.AddComponent<AutoKill>();
		return Prefab("Host/" + name, g);
	}

	static void Prefabs() {
		attack = Make("Attack");
		attack2 = Make("Attack2");
		foreach (GameObject g in new[] { attack, attack2 }) {
			var playerAttack = g.AddComponent<PlayerAttack>();
			// The loop tells the two apart by reference: attack gets type Z and attack2 gets type
			// X, and both pierce.
			playerAttack.attackType = g == attack ? PlayerAttack.AttackType.Z : PlayerAttack.AttackType.X;
			playerAttack.pierce = true;
			playerAttack.wallPierce = true;
			Box(g, 1.2f, 1.2f, true);
			// Zero gravity scale, so these bodies are not pulled down.
			Prefab("Host/" + g.name, Body(g, 0));
		}
		deathEffect = Prefab("Host/DeathEffect", Make("DeathEffect"));
		var bullet = Make("Bullet");
		bullet.tag = "EnemyAttack";
		var b = bullet.AddComponent<Bullet>();
		b.speed = 8;
		b.destroyTime = 3;
		Box(bullet, 0.4f, 0.4f, true);
		Prefab("Host/Bullet", Body(bullet, 0));
		var drone = Spawned("Drone", 0);
		drone.AddComponent<Drone>();
		var rabbit = Spawned("Rabbit", 1);
		// Rabbit's whatIsGround is private and serialized, so it goes through Set like the
		// player's.
		Set(rabbit.AddComponent<Rabbit>(), "whatIsGround", (LayerMask)(1 << GroundLayer));
		rabbit.AddComponent<Animator>();
		// The rabbit's 1.2-high box ends 0.6 below its centre, so this check point sits 0.05 under
		// the bottom edge.
		Make("GroundCheck", rabbit, 0, -0.65f);
		var sweeper = Spawned("Sweeper", 1);
		sweeper.AddComponent<Sweeper>();
		areaGenerator = Make("AreaGenerator");
		areaGenerator.AddComponent<AreaGenerator>();
		Prefab("Host/AreaGenerator", areaGenerator);

		// Chunks, named as AreaGenerator's Chunk enum.
		foreach (string name in new[] { "Floor", "StepFloor", "NeedleFloor", "ShortFloorL", "ShortFloorR", "UnstableFloor", "SlideFloor" }) {
			// ShortFloorL gets right false and ShortFloorR gets left false; every other chunk
			// generates on both sides.
			bool right = name != "ShortFloorL", left = name != "ShortFloorR";
			var chunk = Chunk(name, right, left);
			// ShortFloorL, whose right is false, gets its strip at -3.2 on the left half;
			// ShortFloorR gets its strip at 3.2.
			var strip = name.StartsWith("Short") ? Strip(chunk, right ? 3.2f : -3.2f, 6.4f) : Strip(chunk);
			if (name == "NeedleFloor") {
				var needles = Make("Needles", chunk, 0, -2.2f);
				needles.tag = "Trap";
				Box(needles, 12.8f, 0.4f, true);
			} else if (name == "UnstableFloor") {
				strip.AddComponent<UnstableFloor>();
				strip.AddComponent<HingeJoint2D>();
				strip.AddComponent<Rigidbody2D>();
				// While disabled, Engine.Frame gives it no Start and Call skips its messages,
				// though Awake still runs on a clone. Instantiate copies enabled, so clones start
				// disabled too.
				strip.AddComponent<PixelBase>().enabled = false;
			} else if (name == "SlideFloor") {
				strip.tag = "MovingFloor";
				strip.AddComponent<SlideFloor>();
				Body(strip, 0);
			}
			Prefab("Prefabs/Chunks/" + name, chunk);
		}
		foreach (bool isRight in new[] { false, true }) {
			var chunk = Make(isRight ? "ShutterR" : "ShutterL");
			Strip(chunk);
			var sensor = Make("ShutterSensor", chunk, 0, -1.6f);
			Box(sensor, 1.6f, 1.6f, true);
			var shutterSensor = sensor.AddComponent<ShutterSensor>();
			// The two shutter chunks differ only in this flag and in their names.
			shutterSensor.isRight = isRight;
			shutterSensor.shutter = Body(Make("Shutter", chunk, 0, -0.8f), 0);
			Prefab("Prefabs/Chunks/" + chunk.name, chunk);
		}
		var itemShop = Make("ItemShop");
		itemShop.AddComponent<ItemGenerator>();
		Strip(itemShop);
		Prefab("Prefabs/Chunks/ItemShop", itemShop);
		var energyShop = Make("EnergyShop");
		Strip(energyShop);
		var pack = Make("ItemPack", energyShop);
		// i from -1 to 1 places three ENR items at x -3.2, 0 and 3.2, with centres 0.2 above the
		// strip's top.
		for (int i = -1; i <= 1; i++) Item(ItemBehavior.Item.ENR, pack, 3.2f * i, -2.2f);
		Prefab("Prefabs/Chunks/EnergyShop", energyShop);
		// These chunks carry only a strip and have no ObjectGenerator.
		foreach (string name in new[] { "WindowFloor", "WallFloorL", "WallFloorR", "ShopEntranceL", "ShopEntranceR", "_64F", "_128F", "_192F", "_256F" }) {
			var chunk = Make(name);
			Strip(chunk);
			Prefab("Prefabs/Chunks/" + name, chunk);
		}
		Prefab("Prefabs/Chunks/WallL", Make("WallL"));
		Prefab("Prefabs/Chunks/WallR", Make("WallR"));

		// Objects, named as ObjectGenerator's Obj enum; each stands at a floor surface.
		Prefab("Prefabs/Objects/Pillar", Make("Pillar"));
		var stairs = Make("Stairs");
		// Upstairs sits 1.6 above the object's origin and Downstairs 8 above it.
		var up = Make("Upstairs", stairs, 0, 1.6f);
		up.tag = "Upstairs";
		Box(up, 1.6f, 1.6f, true);
		var down = Make("Downstairs", stairs, 0, 8);
		down.tag = "Downstairs";
		Box(down, 1.6f, 1.6f, true);
		Prefab("Prefabs/Objects/Stairs", stairs);
		foreach (string name in new[] { "NeedleUp", "NeedleDown" }) {
			var needle = Make(name);
			needle.tag = "Trap";
			Box(needle, 1.6f, 0.8f, true);
			Prefab("Prefabs/Objects/" + name, needle);
		}
		var needleDrop = Make("NeedleDrop");
		needleDrop.AddComponent<NeedleDrop>();
		Box(needleDrop, 1.6f, 3.2f, true);
		// The child has its parent's name. Transform.FindChild searches only children, so
		// FindChild("NeedleDrop") on the parent finds this body.
		var needleBody = Make("NeedleDrop", needleDrop, 0, 4.8f);
		needleBody.tag = "Trap";
		needleBody.AddComponent<HingeJoint2D>();
		Body(needleBody, 1);
		Box(needleBody, 0.4f, 1.2f, true);
		Prefab("Prefabs/Objects/NeedleDrop", needleDrop);
		foreach (string name in new[] { "Box", "NeedleBoxUp", "NeedleBoxDown" }) {
			var box = Target(name, "TouchableEnemy", 1.6f, 1.6f, 1, 4);
			if (name != "Box") {
				// The box is 1.6 high, so its edge is 0.8 from the centre; needles centred at plus
				// or minus 1 with height 0.4 cover 0.8 to 1.2 outside the top or bottom face.
				var needles = Make("Needles", box, 0, name == "NeedleBoxUp" ? 1 : -1);
				needles.tag = "Trap";
				Box(needles, 1.6f, 0.4f, true);
			}
			Prefab("Prefabs/Objects/" + name, box);
		}
		string[] cannons = { "Cannon", "CannonB", "CannonC" };
		for (int i = 0; i < 3; i++) {
			var cannon = Target(cannons[i], "Enemy", 1.6f, 1.6f);
			// CannonB (i == 1) fires with interval 8 and the others with 16; only CannonC (i == 2)
			// gets the three-point burst.
			Cannon(cannon, bullet, i == 1 ? 8 : 16, i == 2);
			Prefab("Prefabs/Objects/" + cannons[i], cannon);
		}
		string[] drones = { "BigDrone", "BigDroneB", "BigDroneC" };
		for (int i = 0; i < 3; i++) {
			var bigDrone = Target(drones[i], "Enemy", 2, 1.2f, 0);
			// BigDrone gets speed 5 and BigDroneB speed 8; BigDroneC uses its own component, also
			// at speed 8.
			if (i < 2) bigDrone.AddComponent<BigDrone>().speed = i == 0 ? 5 : 8;
			else bigDrone.AddComponent<BigDroneC>().speed = 8;
			Prefab("Prefabs/Objects/" + drones[i], bigDrone);
		}
		string[] spawners = { "Spawner", "SpawnerB", "SpawnerC", "SpawnerD" };
		// The order matches spawners: Spawner, SpawnerB, SpawnerC and SpawnerD. Loading BigDrone
		// works only because the loop above has already stored it.
		GameObject[] spawns = { drone, rabbit, sweeper, (GameObject)Resources.Load("Prefabs/Objects/BigDrone") };
		for (int i = 0; i < 4; i++) {
			var spawner = Target(spawners[i], "Enemy", 1.6f, 1.6f);
			var s = spawner.AddComponent<Spawner>();
			s.prefab = spawns[i];
			s.interval = 32;
			Prefab("Prefabs/Objects/" + spawners[i], spawner);
		}
		foreach (string name in new[] { "Tank", "TankB" }) {
			var tank = Target(name, "Enemy", 2.4f, 1.6f);
			// Both tanks move with the Sweeper component; only TankB also fires, every 16.
			tank.AddComponent<Sweeper>();
			if (name == "TankB") Cannon(tank, bullet, 16, false);
			Prefab("Prefabs/Objects/" + name, tank);
		}
		string[] talls = { "Tall", "TallB", "TallC" };
		for (int i = 0; i < 3; i++) {
			var tall = Target(talls[i], "Enemy", 1.2f, 4);
			// TallB walks at speed 3 and the others at 2; only TallC shoots, with interval 16.
			Walker(tall, i == 1 ? 3 : 2, false);
			if (i == 2) {
				var tallC = tall.AddComponent<TallC>();
				tallC.bullet = bullet;
				tallC.interval = 16;
			}
			Prefab("Prefabs/Objects/" + talls[i], tall);
		}
		Prefab("Prefabs/Objects/TeslaMove", Tesla("TeslaMove", true));
		Prefab("Prefabs/Objects/Tesla", Tesla("Tesla", false));

		// One item prefab per value of ItemBehavior.Item, each named and stored by the value's
		// name.
		foreach (ItemBehavior.Item kind in Enum.GetValues(typeof(ItemBehavior.Item))) {
			Prefab("Prefabs/Items/" + kind, Item(kind));
		}
		Prefab("Prefabs/Effects/Fireworks", Make("Fireworks"));
		var damageNum = Make("DamageNum");
		damageNum.AddComponent<DamageNum>();
		damageNum.AddComponent<TextMesh>();
		Prefab("Prefabs/Effects/DamageNum", Body(damageNum, 1));
		// Sixteen sprites under one path, Chunk_0 to Chunk_15: LoadAll gives them in the order
		// added, and Load gives only Chunk_0.
		for (int i = 0; i < 16; i++) Resources.Add("Sprites/Chunk", new Sprite { name = "Chunk_" + i });
	}
}
