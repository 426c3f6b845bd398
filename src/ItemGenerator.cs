/*
 * Places three items in a row, left, centre and right, picked from a pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemGenerator : MonoBehaviour {
	List<Item> itemList;
	enum Item{ENR,ENR_HALF,MAXE,ZDMG,ZRNG,XDMG,XRNG,DEF}

	public ItemGenerator(){
		// ENR is left out of the pool, so it is never drawn here.
		itemList = new List<Item> ();
		itemList.Add (Item.ENR_HALF);
		itemList.Add (Item.MAXE);
		itemList.Add (Item.ZDMG);
		itemList.Add (Item.ZRNG);
		itemList.Add (Item.XDMG);
		itemList.Add (Item.XRNG);
		itemList.Add (Item.DEF);
	}

	void Start () {
		GenerateItem(transform.position + new Vector3 (3.2f,-2.2f,-2));
		GenerateItem(transform.position + new Vector3 (0,-2.2f,-2));
		GenerateItem(transform.position + new Vector3 (-3.2f,-2.2f,-2));
	}

	void GenerateItem(Vector3 itemPos){
		if (itemList.Count != 0) {
			Item i = RandomItem (itemList);
			GameObject item = (GameObject)Resources.Load("Prefabs/Items/" + i);
			GameObject newItem = (GameObject)Instantiate(item,itemPos,Quaternion.identity);
			newItem.transform.parent = gameObject.transform;
			// Removing each drawn item keeps the three distinct; the Count check skips a slot once
			// the pool is empty.
			itemList.Remove(i);
		}
	}

	Item RandomItem(List<Item> itemList){
		return itemList[Random.Range(0,itemList.Count)];
	}
}
