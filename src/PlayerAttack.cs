/*
 * Runs a spawned player attack. Start sets the lifetime and damage from the attack type and GM
 * upgrades, and Update destroys the attack after that lifetime while keeping Z attacks pinned
 * beside the player. Hits damage any HitPointSystem and destroy the attack unless the pierce flags
 * allow it through.
 */
using UnityEngine;

public class PlayerAttack : MonoBehaviour 
{
	public enum AttackType
	{
		Z, X
	}
	int damage;
	public AttackType attackType;
	public bool pierce;
	public bool wallPierce;
	float clearTime;
	float timer;

	GameObject player;
	Vector3 playerPos;

	void Start(){
		player = GameObject.FindGameObjectWithTag("Player");
		if(attackType == AttackType.Z){
			clearTime = 0.1f;
			damage = 2 + GM.zDamageUG;
		}
		else{
			// With no upgrade, an X attack lasts (2 + 0) * 0.15 = 0.3 s.
			clearTime = (2 + GM.xRangeUG) * 0.15f;
			damage = 2 + GM.xDamageUG;
		}
	}

	void Update () 
	{
		timer += Time.deltaTime;
		
		if(timer > clearTime)
		{
			Destroy(gameObject);
		}

		if(attackType == AttackType.Z){
			playerPos = player.transform.position;
			transform.position = new Vector3(playerPos.x + (2 + GM.zRangeUG) * 0.2f * transform.localScale.x, playerPos.y, transform.position.z);
		}
	}	

	void OnTriggerEnter2D(Collider2D other){
		if(other.GetComponent<HitPointSystem>()){
			other.GetComponent<HitPointSystem>().Damage(transform.position, damage);
		}
		if(((other.tag == "Enemy" || other.tag == "SpawnedEnemy" || other.tag == "TouchableEnemy" || other.tag == "MovingFloor")&&!pierce) || (other.tag == "Untagged" && !wallPierce)){
			Destroy(gameObject);
		}
	}
}
