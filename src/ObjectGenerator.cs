/*
 * Chunk prefabs use this to fill up to two slots, one per enabled side. Each slot draws from an
 * enemy list or a box list, chosen by the floor's difficulty and by which band of 64 floors it
 * lies in. After clear, only the two needle types can still appear.
 */
using UnityEngine;

public class ObjectGenerator : MonoBehaviour {
	/// <summary>
	/// Set on the prefab to choose which slots, right or left, get an object.
	/// </summary>
	public bool generateR;//子で呼び出すもの
	public bool generateL;//子で呼び出すもの
	int thisFloor;
	Obj[] Zone1Enemy = new Obj[]{Obj.NeedleUp,Obj.NeedleDown,Obj.Spawner,Obj.Cannon,Obj.Tall,Obj.BigDrone};
	/// <summary>
	/// The box lists are mostly Nothing, so most non-enemy rolls place nothing at all.
	/// </summary>
	Obj[] Zone1Box = new Obj[]{Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,
		Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,
		Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Box};
	Obj[] Zone2Enemy = new Obj[]{Obj.NeedleUp,Obj.NeedleDown,Obj.SpawnerB,Obj.Cannon,Obj.TallB,Obj.BigDroneB, Obj.Tank,Obj.Tesla};
	Obj[] Zone2Box = new Obj[]{Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,
		Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,
		Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.NeedleBoxUp,
		Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,
		Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,
		Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Box};
	Obj[] Zone3Enemy = new Obj[]{Obj.NeedleUp,Obj.NeedleDown,Obj.SpawnerB,Obj.SpawnerC,Obj.CannonB,Obj.TallC,Obj.BigDroneC,
		Obj.Tank,Obj.TeslaMove};
	Obj[] Zone3Box = new Obj[]{Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,
		Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.NeedleBoxUp,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing, Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.NeedleBoxDown};
	Obj[] Zone4Enemy = new Obj[]{Obj.NeedleUp,Obj.NeedleDrop,Obj.SpawnerC,Obj.SpawnerD,Obj.CannonC,Obj.TallC,Obj.BigDroneC,
		Obj.TankB,Obj.TeslaMove};
	Obj[] Zone4Box = new Obj[]{Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,
		Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.NeedleBoxUp,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing, Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.Nothing,Obj.NeedleBoxDown};
	/// <summary>
	/// Each value's name is used as a prefab path under Prefabs/Objects, so it must match a prefab
	/// name.
	/// </summary>
	enum Obj{
		//enemy
		Nothing,
		NeedleUp,NeedleDown,NeedleDrop,
		Cannon,CannonB,CannonC,
		Spawner,SpawnerB,SpawnerC,SpawnerD,
		//box
		Box,NeedleBoxUp, NeedleBoxDown,
		Tank, TankB,
		Tall, TallB, TallC,
		BigDrone, BigDroneB, BigDroneC,
		TeslaMove, Tesla
	}
	
	void Start () {
		// Chunks sit at mid-floor, so one centred at y = 3.2 gives floor 1, which matches
		// AreaGenerator's numbering.
		thisFloor = Mathf.RoundToInt ((transform.position.y + 3.2f) / 6.4f);
		if(generateR){
			// The slots are 3.2 to either side of the chunk centre and 2.4 below it.
			GenerateObj(transform.position + new Vector3 (3.2f,-2.4f,-2));
		}
		if(generateL){
			GenerateObj(transform.position + new Vector3 (-3.2f,-2.4f,-2));
		}
	}

	void GenerateObj(Vector3 objPos){
		Obj o;
		// Random.value lies in 0 to 1, so the enemy chance is getDifficulty + 0.1, and it becomes
		// certain once that sum reaches 1.
		if (Random.value < GM.getDifficulty(thisFloor)+0.1f) {
			// The bands are floors 1 to 64, 65 to 128, 129 to 192 and above, and each band has its
			// own lists.
			if(thisFloor <= 64){
				o = RandomObj(Zone1Enemy);
			}else if(thisFloor <= 128){
				o = RandomObj(Zone2Enemy);
			}else if(thisFloor <= 192){
				o = RandomObj(Zone3Enemy);
			}else{
				o = RandomObj(Zone4Enemy);
			}
		}else{
			if(thisFloor <= 64){
				o = RandomObj(Zone1Box);
			}else if(thisFloor <= 128){
				o = RandomObj(Zone2Box);
			}else if(thisFloor <= 192){
				o = RandomObj(Zone3Box);
			}else{
				o = RandomObj(Zone4Box);
			}
		}

		// After clear, every other pick, boxes included, is turned into Nothing.
		if (GM.gameClear) {
			if(o!=Obj.NeedleUp && o!=Obj.NeedleDown){
				o = Obj.Nothing;
			}
		}

		if (o != Obj.Nothing) {
			GameObject obj = (GameObject)Resources.Load("Prefabs/Objects/" + o);
			GameObject newObj = (GameObject)Instantiate(obj,objPos,Quaternion.identity);
			// Parenting to the chunk means the object is destroyed with it when AreaGenerator
			// deletes the area.
			newObj.transform.parent = gameObject.transform;
		}
	}

	Obj RandomObj(Obj[] objList){
		return objList[Random.Range (0,objList.Length)];
	}

}
