/*
 * On player contact, removes the hinge joint of the NeedleDrop child so the needle falls, then
 * removes this script.
 */
using UnityEngine;

public class NeedleDrop : MonoBehaviour {
	private HingeJoint2D hinge;

	// Use this for initialization
	void Start () {
		hinge = gameObject.transform.FindChild("NeedleDrop").GetComponent<HingeJoint2D>();
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.tag == "Player") {
			Destroy(hinge);
			Destroy(this);
		}
	}
}
