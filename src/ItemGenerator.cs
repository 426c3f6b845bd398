using UnityEngine;
using System.Collections.Generic;

public class ItemGenerator : MonoBehaviour {
	List<Item> itemList;
	/// <summary>
	/// ENR is never added to the pool, so it is never sold.
	/// </summary>
	enum Item{ENR,ENR_HALF,MAXE,ZDMG,ZRNG,XDMG,XRNG,DEF}

	/// <summary>
	/// Unity builds MonoBehaviours itself; this constructor fills a fresh pool for each shop.
	/// </summary>
	public ItemGenerator(){
		List <Item> itemListInit = new List<Item> ();
		itemListInit.Add (Item.ENR_HALF);
		itemListInit.Add (Item.MAXE);
		itemListInit.Add (Item.ZDMG);
		itemListInit.Add (Item.ZRNG);
		itemListInit.Add (Item.XDMG);
		itemListInit.Add (Item.XRNG);
		itemListInit.Add (Item.DEF);
		itemList = itemListInit;
	}

	/// <summary>
	/// Three slots, 3.2 apart. The pool holds seven, so it cannot run out here.
	/// </summary>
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
			// Removing the drawn item keeps a shop from showing the same item twice.
			itemList.Remove(i);
		}
	}

	Item RandomItem(List<Item> itemList){
		Item i = itemList[Random.Range(0,itemList.Count)];
		return i;
	}
}
