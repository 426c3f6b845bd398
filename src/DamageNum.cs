/*
 * Shows the damage value set before Start, throws the text upward with an impulse and destroys it
 * after 0.5 seconds.
 */
using UnityEngine;

public class DamageNum : MonoBehaviour {
	[System.NonSerialized]public int damage;
	TextMesh tm;
	
	void Start () {
		tm = GetComponent<TextMesh>();
		tm.text = damage.ToString();
		rigidbody2D.AddForce(new Vector2(0,16),ForceMode2D.Impulse);
		Invoke("Clear",0.5f);
	}

	void Clear(){
		Destroy (gameObject);
	}
}
