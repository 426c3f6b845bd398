/*
 * Snaps the local position to a 0.1-unit grid before rendering, then restores the unrounded
 * position after rendering.
 */
using UnityEngine;

public class PixelBase : MonoBehaviour 
{	
	Vector3 cashPosition;

	void LateUpdate()
	{
		cashPosition = transform.localPosition;
		
		transform.localPosition = new Vector3(Mathf.RoundToInt (cashPosition.x * 10f), Mathf.RoundToInt (cashPosition.y * 10f), Mathf.RoundToInt (cashPosition.z * 10f)) / 10f;
	}
	
	void OnRenderObject () 
	{ 
		transform.localPosition = cashPosition;
	} 
}
