/*
 * Once the hinge's vertical reaction force exceeds 370, enables PixelBase and removes the hinge
 * and this script, so the check fires only once.
 */
using UnityEngine;

public class UnstableFloor : MonoBehaviour {
	HingeJoint2D hinge;

	void Start () {
		hinge = GetComponent<HingeJoint2D> ();
	}

	void FixedUpdate () {
		if(Mathf.Abs(hinge.GetReactionForce(Time.deltaTime).y) > 370.0f){//実験結果より修正
			transform.GetComponent<PixelBase>().enabled = true;
			Destroy(hinge);
			Destroy (this);
		}
	}
}
