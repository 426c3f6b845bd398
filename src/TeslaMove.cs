/*
 * Patrols an enemy back and forth. Each physics step probes a wall point and a floor point. On a
 * wall or a missing floor, the enemy stops horizontally and schedules Flip one second later;
 * dontMove blocks walking and extra Flip calls until then. Otherwise it walks at speed in its
 * facing direction whenever HitPointSystem.cantMoveTimer is negative.
 */
using UnityEngine;

public class TeslaMove : MonoBehaviour 
{
	public GameObject wallCheck;
	public GameObject floorCheck;
	public LayerMask whatIsGround;

	public float speed;

	private bool dontMove;
	private bool facingRight = true;

	private bool wallDetected;
	private bool floorDetected;

	HitPointSystem hitPointSystem;

	void Start(){
		hitPointSystem = GetComponent<HitPointSystem>();
	}

	void FixedUpdate()
	{
		wallDetected = Physics2D.OverlapCircle(wallCheck.transform.position, 0.1f, whatIsGround);
		floorDetected = Physics2D.OverlapCircle(floorCheck.transform.position, 0.1f, whatIsGround);

		if(!dontMove){
			if(wallDetected || !floorDetected){
				dontMove = true;
				GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);
				Invoke("Flip", 1f);
			}
			else if(hitPointSystem.cantMoveTimer < 0){		
				if(facingRight) GetComponent<Rigidbody2D>().velocity = new Vector2(speed, GetComponent<Rigidbody2D>().velocity.y);
				else GetComponent<Rigidbody2D>().velocity = new Vector2(-speed, GetComponent<Rigidbody2D>().velocity.y);
			}
		}

	}

	void Flip()
	{
		dontMove = false;
		facingRight = !facingRight;
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
	}
}
