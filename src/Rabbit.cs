/*
 * A hopping enemy that always faces the player. When it is grounded on a matching beat, it leaps
 * toward the player. On other grounded beats it stands still, and in the air it moves 5 sideways
 * toward the player.
 */
using UnityEngine;

public class Rabbit : MonoBehaviour {
	
	[SerializeField] LayerMask whatIsGround;
	
	//radiun for a grounde trigger
	float groundedRadius = .1f;
	
	Transform groundCheck;
	
	//will be false when floating above the ground
	bool grounded;
	
	//will reference the Animator controller,
	Animator anim;
	
	private float dx;
	private int phase;
	float interval = 16;
	float jumpVelocity = 12;

	void Awake () {
		groundCheck = transform.FindChild("GroundCheck");
		anim = GetComponent<Animator>();
		// phase is 0 or 1, and 1 shifts the jump beat by 8 of the 16-beat interval.
		phase = Mathf.RoundToInt(Random.value);
		}
	void FixedUpdate(){
		dx = GM.playerPos.x - transform.position.x;
		if (Mathf.Abs(dx) > 0.1f) {
			transform.localScale = new Vector3(Mathf.Sign(dx), 1f, 1f);
		}
			
			// The ground test checks a circle of radius 0.1 at the GroundCheck child against the
			// whatIsGround layers.
			grounded = (Physics2D.OverlapCircle(groundCheck.position, groundedRadius, whatIsGround));
			
			anim.SetBool("Ground", grounded);
			
			if (grounded) {
				// Because grounded velocity is zeroed on other beats, a jump only starts on the
				// matching beat.
				if ((PlayWave.beat + phase * (interval / 2)) % interval == 0) {
					rigidbody2D.velocity = new Vector2(Mathf.Sign(dx) * 5, jumpVelocity);
				} else {
					rigidbody2D.velocity = new Vector2(0, 0);
				}
			} else {
				rigidbody2D.velocity = new Vector2(Mathf.Sign(dx) * 5, rigidbody2D.velocity.y);
			}
		}
	}
