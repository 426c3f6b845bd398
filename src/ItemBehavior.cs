/*
 * A pickup that takes effect while the player stands in it and holds Down. Energy items add fuel,
 * and the others raise one of GM's upgrade counters, each capped at 4. Upgrade items remove
 * themselves once their counter is maxed. Items that spawn far below the player's best height are
 * removed at once.
 */
using UnityEngine;

public class ItemBehavior : MonoBehaviour {
	public enum Item {ENR, ENR_HALF, MAXE, ZDMG, ZRNG, XDMG, XRNG, DEF};
	bool used;
	public Item thisItem;

	// Use this for initialization
	void Start () {
		// Anything more than 3.2 * 16 = 51.2 units below the highest point reached counts as
		// already passed.
		if (GM.maxPlayerY > transform.position.y + 3.2f * GM.CHUNK_SIZE) {
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (thisItem == Item.MAXE) {
			if (GM.maxFuelUG >= 4) {
				Destroy(gameObject);
			}
		} else if (thisItem == Item.ZDMG) {
			if (GM.zDamageUG >= 4) {
				Destroy(gameObject);
			}
		} else if (thisItem == Item.ZRNG) {
			if (GM.zRangeUG >= 4) {
				Destroy(gameObject);
			}
		} else if (thisItem == Item.XDMG) {
			if (GM.xDamageUG >= 4) {
				Destroy(gameObject);
			}
		} else if (thisItem == Item.XRNG) {
			if (GM.xRangeUG >= 4) {
				Destroy(gameObject);
			}
		} else if (thisItem == Item.DEF) {
			if (GM.defenseUG >= 4) {
				Destroy(gameObject);
			}
		}
	}

	void OnTriggerStay2D (Collider2D other) {
		if (other.tag == "Player" && Input.GetButton("Down") && !used && !GM.gameOver) {
			if (thisItem == Item.ENR) {
				// ENR adds 16 fuel and ENR_HALF adds 8, and GM clamps the total to maxFuel on the
				// next frame.
				GM.fuel += GM.FUEL_CONSUMPTION;
			} else if (thisItem == Item.ENR_HALF) {
				GM.fuel += GM.FUEL_CONSUMPTION / 2f;
			} else if (thisItem == Item.MAXE){
				if (GM.maxFuelUG < 4) {
					GM.maxFuelUG ++;
					// Each MAXE adds 8, so four of them raise maxFuel from 64 to 96.
					GM.maxFuel += GM.FUEL_CONSUMPTION / 2f;
				}
			} else if (thisItem == Item.ZDMG){
				if (GM.zDamageUG < 4) {
					GM.zDamageUG ++;
				}
			} else if (thisItem == Item.ZRNG){
				if (GM.zRangeUG < 4) {
					GM.zRangeUG ++;
				}
			} else if (thisItem == Item.XDMG){
				if (GM.xDamageUG < 4) {
					GM.xDamageUG ++;
				}
			} else if (thisItem == Item.XRNG){
				if (GM.xRangeUG < 4) {
					GM.xRangeUG ++;
				}
			} else if (thisItem == Item.DEF){
				if (GM.defenseUG < 4) {
					GM.defenseUG ++;
				}
			}

			SE.audioSources[3].Play();
			// used blocks a second pickup in later stay callbacks before Destroy takes effect.
			used = true;
			// Picking from an ItemPack removes the whole pack, taking its other items with it.
			if (transform.parent != null && transform.parent.name == "ItemPack") {
				Destroy(transform.parent.gameObject);
			}
			Destroy(gameObject);
		}
	}
}
