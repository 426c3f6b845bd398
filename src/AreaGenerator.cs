/*
 * Fills a width-by-CHUNK_SIZE grid of chunk types once in Start, for one area of floors, then
 * spawns or destroys the matching prefabs as the player comes near or moves away. Start builds the
 * grid in stages, and each stage overwrites the ones before it: weighted random floors, a forced
 * gap per row, the bottom and milestone rows, the side walls, then the shop zone. The grid is kept
 * after Delete, so a regenerated area shows the same chunk layout.
 */
using UnityEngine;

public class AreaGenerator : MonoBehaviour {
	int bottomFloor;
	int areaNum;
	Chunk[,] chunkMap;
	bool generated;
	int height = GM.CHUNK_SIZE; int width = 8;
	int zoneWidth;
	int zoneHeight;
	int zonePosX;
	int zonePosY;

	enum Chunk {
		Nothing,Floor,StepFloor,UnstableFloor,ShortFloorL,ShortFloorR,WindowFloor,
		WallL,WallFloorL,ShutterL,WallR,WallFloorR,ShutterR,EnergyShop,ItemShop,UpgradeShop,ShopEntranceR,ShopEntranceL,NeedleFloor,SlideFloor,
		_64F,_128F,_192F,_256F
	}

	void Start(){
		// Each floor is 6.4 units tall, so an area at y = 0 gets bottomFloor 1 and areaNum 1, and
		// one at 6.4*CHUNK_SIZE gets bottomFloor CHUNK_SIZE + 1 and areaNum 2.
		bottomFloor = Mathf.RoundToInt(transform.position.y / 6.4f) + 1;
		areaNum = (bottomFloor - 1) / GM.CHUNK_SIZE + 1;
		chunkMap = new Chunk[width, height];

		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				if(areaNum <= 4){
					// Repeated entries act as weights, so here 4 of 9 draws leave the cell empty,
					// while the last band below leaves only 1 of 10 empty.
					chunkMap[x,y] = RandomChunk(new Chunk[]{Chunk.Nothing,Chunk.Nothing,Chunk.Nothing,Chunk.Nothing,
						Chunk.Floor,Chunk.StepFloor,Chunk.UnstableFloor,Chunk.ShortFloorL,Chunk.ShortFloorR});
				}else if(areaNum <= 8){ 
					chunkMap[x,y] = RandomChunk(new Chunk[]{Chunk.Nothing,Chunk.Nothing,
						Chunk.Floor,Chunk.Floor,Chunk.Floor,Chunk.StepFloor,Chunk.UnstableFloor,Chunk.ShortFloorL,Chunk.ShortFloorR});
				}else if(areaNum <= 12){ 
					chunkMap[x,y] = RandomChunk(new Chunk[]{Chunk.Nothing,Chunk.Nothing,Chunk.Nothing,
						Chunk.NeedleFloor,Chunk.Floor,Chunk.StepFloor,Chunk.UnstableFloor,Chunk.ShortFloorL,Chunk.ShortFloorR});
				}else{
					chunkMap[x,y] = RandomChunk(new Chunk[]{Chunk.Nothing,
						Chunk.Floor,Chunk.Floor,Chunk.Floor,Chunk.SlideFloor,Chunk.Floor,Chunk.StepFloor,Chunk.UnstableFloor,Chunk.ShortFloorL,Chunk.ShortFloorR});
				}
			}
		}

		for (int y = 0; y < height; y++) {
			// Range excludes its upper bound, so the gap falls in columns 1 to width - 3, away
			// from the wall columns; the shop zone may still fill it.
			int x = Random.Range (1, width-2);
			chunkMap [x, y] = Chunk.Nothing;
		}
		
		if (bottomFloor == 1) {//最下層
			for(int x = 0; x < width; x++){
				chunkMap[x,0] = Chunk.Nothing;
			}
		}
		
		// When the area's top floor, bottomFloor + CHUNK_SIZE - 1, is 64, its top row becomes the
		// 64F chunk; the branches below do the same for 128, 192 and 256.
		if (bottomFloor == 65 - GM.CHUNK_SIZE) {//64F
			for(int x = 0; x < width; x++){
				chunkMap[x,GM.CHUNK_SIZE - 1] = Chunk._64F;
			}
		}else if (bottomFloor == 129 - GM.CHUNK_SIZE) {//128F
			for(int x = 0; x < width; x++){
				chunkMap[x,GM.CHUNK_SIZE - 1] = Chunk._128F;
			}
		}else if (bottomFloor == 193 - GM.CHUNK_SIZE) {//192F
			for(int x = 0; x < width; x++){
				chunkMap[x,GM.CHUNK_SIZE - 1] = Chunk._192F;
			}
		}else if (bottomFloor == 257 - GM.CHUNK_SIZE) {//256F
			for(int x = 0; x < width; x++){
				chunkMap[x,GM.CHUNK_SIZE - 1] = Chunk._256F;
			}
		}

		// This runs after the rows above, so the walls also replace the edge cells of the bottom
		// and milestone rows.
		for(int y = 0; y < height; y++){
			chunkMap[0,y] = Chunk.WallR;
			chunkMap[width - 1,y] = Chunk.WallL;
		}

		// This runs last so the shop layout wins, and it sets the zone fields that Generate reads.
		CreateSafetyZone ();
	}


	void Update(){
		// The area's centre lies half an area height above its origin, and prefabs exist while the
		// player is within one full area height of it; the generated flag keeps each crossing to a
		// single Generate or Delete.
		if (Mathf.Abs (transform.position.y + 3.2f*GM.CHUNK_SIZE - GM.playerPos.y) <= 6.4f*GM.CHUNK_SIZE) {
			if (!generated) {
				Generate ();
				generated = true;
			}
		} else {
			if (generated) {
				Delete ();
				generated = false;
			}
		}
	}

	void Delete(){
		foreach (Transform n in gameObject.transform) {
			Destroy (n.gameObject);
		}
	}
	
	void Generate(){
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				// Cells are 12.8 wide and centred on the origin: with width 8, column 0 sits at
				// -44.8 and column 7 at 44.8, and the y term puts the chunk at mid-floor.
				Vector3 position = new Vector3((12.8f)*(x - width/2)+6.4f,6.4f*(y)+3.2f,0) + transform.position;
				if(chunkMap[x,y] != Chunk.Nothing){
					// The prefab is found by the enum value's name, so every Chunk value except
					// Nothing needs a prefab with that name.
					GameObject chunk = (GameObject)Resources.Load("Prefabs/Chunks/" + chunkMap[x,y]);
					GameObject newChunk = (GameObject)Instantiate(chunk,position,Quaternion.identity);
					newChunk.transform.parent = gameObject.transform;
				}
			}
		}

		for (int x = zonePosX; x < zonePosX + zoneWidth; x++) {
			for (int y = zonePosY; y < zonePosY + zoneHeight; y++) {
				// With zoneHeight 3, only the zone's bottom row gets stairs, on its left and right
				// columns, shifted inward by the offset.
				if(x == zonePosX &&  y <= zonePosY + zoneHeight - 3){
					GenerateStairs(x,y,2.4f);
				}
				if(x == zonePosX + zoneWidth - 1 &&  y <= zonePosY + zoneHeight - 3){
					GenerateStairs(x,y,-2.4f);
				}
			}
		}

		for (int x = 1; x < width-1; x++) {
			for (int y = 0; y < height; y++) {
				Vector3 position = new Vector3((12.8f)*(x - width/2)+6.4f,6.4f*(y)+3.2f,1) + transform.position;
				GameObject pillar = (GameObject)Resources.Load("Prefabs/Objects/Pillar");
				GameObject newPillar = (GameObject)Instantiate(pillar,position,Quaternion.identity);
				newPillar.transform.parent = gameObject.transform;
			}
		}
	}

	void GenerateStairs(int x, int y, float offset){
		Vector3 position = new Vector3((12.8f)*(x - width/2)+6.4f,6.4f*(y),-1) + transform.position;
		position += Vector3.right * offset;
		GameObject stairs = (GameObject)Resources.Load("Prefabs/Objects/Stairs");
		GameObject newStairs = (GameObject)Instantiate(stairs,position,Quaternion.identity);
		newStairs.transform.parent = gameObject.transform;
	}

	Chunk RandomChunk(Chunk[] chunkList){
		return chunkList[Random.Range (0,chunkList.Length)];
	}

	void CreateSafetyZone(){
		zoneWidth = 4;
		zoneHeight = 3;
		// This is Range(2, 3) with width 8 and zoneWidth 4, so the zone always spans columns 2 to
		// 5, with entrances at columns 1 and 6.
		zonePosX = Random.Range (2, width - zoneWidth - 2 + 1);
		// Keeps the three zone rows a quarter of the area plus one row clear of the bottom and the
		// top.
		zonePosY = Random.Range (1 + GM.CHUNK_SIZE/4, height - zoneHeight - 1 - GM.CHUNK_SIZE/4 + 1);

		chunkMap [zonePosX - 1, zonePosY] = Chunk.ShopEntranceR;
		chunkMap [zonePosX + zoneWidth, zonePosY] = Chunk.ShopEntranceL;
		chunkMap [zonePosX - 1, zonePosY + zoneHeight - 1] = Chunk.Nothing;
		chunkMap [zonePosX + zoneWidth, zonePosY + zoneHeight - 1] = Chunk.Nothing;

		int shopPos;
		if (Random.value < 0.5f) {
			shopPos = 1;
		}else{
			shopPos = 2;
		}

		for (int x = zonePosX; x < zonePosX + zoneWidth; x++) {
			for (int y = zonePosY; y < zonePosY + zoneHeight; y++) {
				if(x == zonePosX){
					if(y == zonePosY || y == zonePosY + zoneHeight - 2){
						chunkMap[x,y] = Chunk.ShutterL;
					}else{
						chunkMap[x,y] = Chunk.WallFloorL;
					}
				}else if(x == zonePosX + zoneWidth - 1){
					if(y == zonePosY || y == zonePosY + zoneHeight - 2){
						chunkMap[x,y] = Chunk.ShutterR;
					}else{
						chunkMap[x,y] = Chunk.WallFloorR;
					}
				}else{
					if(zoneWidth >= 4){
						if(x == zonePosX + shopPos){
							chunkMap[x,zonePosY] = Chunk.ItemShop;
						}else{
							chunkMap[x,zonePosY] = Chunk.WindowFloor;
						}
					}else{
						chunkMap[x,zonePosY] = Chunk.ItemShop;
					}
					chunkMap[x,zonePosY+1] = Chunk.EnergyShop;
				}
				// The top row is written last, as Floor or StepFloor across the whole zone width,
				// replacing the WallFloor cells.
				if(y == zonePosY + zoneHeight - 1){
					chunkMap[x,y] = RandomChunk(new Chunk[]{Chunk.Floor,Chunk.StepFloor});
				}
			}
		}
	}

}
