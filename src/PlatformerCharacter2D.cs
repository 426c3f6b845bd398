/*
 * Drives the player character. FixedUpdate tests ground contact and either runs Move for walking,
 * jumping and fuel-powered double jumps, or moves the body vertically during a stairs warp. Update
 * spawns the two attacks, counts down the invincibility, stun and gun-hand timers, and sets
 * visibility from them. Trigger and collision callbacks start warps, drain fuel and call Damage,
 * which knocks the body back and disables the character once GM.fuel reaches zero.
 */
using UnityEngine;

public class PlatformerCharacter2D : MonoBehaviour 
{
	float jumpTime = 0.4f;
	[SerializeField] private float jumpVelocity = 12f;
	
	[SerializeField] bool airControl;
	[SerializeField] LayerMask whatIsGround;
	
	const float groundedRadius = .2f; // Radius of the overlap circle to determine if grounded
	private bool canJump = true;
	private bool canDoubleJump = true;

	bool doubleJumpSoundTrigger = true;

	Transform groundCheck;			// A position marking where to check if the player is grounded.
	GroundSpeedCheck groundSpeedCheck;
	bool grounded;			// Whether or not the player is grounded.
	private bool facingRight = true;
	Animator anim;
	public GameObject attack;
	public GameObject attack2;
	public GameObject deathEffect;
	public GameObject gunHand;
	float gunHandTimer;
	/// <summary>
	/// Seconds into the current rising jump. FixedUpdate adds the step time, and Move holds it at
	/// jumpTime while Up is released, so the character only rises while Up stays held.
	/// </summary>
	float jumpTimer;
	Collider2D[] collider2Ds;
	float warpTgtY;
	/// <summary>
	/// Zero when walking, 1 while warping up and -1 while warping down; any nonzero value hides the
	/// body and skips Move.
	/// </summary>
	int warpMode;
	float invincibleTimer;
	float cantMoveTimer;


	void Awake(){
		// Setting up references.
		groundCheck = transform.FindChild("GroundCheck");
		anim = GetComponent<Animator>();
		collider2Ds = GetComponents<Collider2D>();
		groundSpeedCheck = groundCheck.GetComponent<GroundSpeedCheck>();
		gunHand.GetComponent<Renderer>().enabled = false;
	}
	

	void FixedUpdate()
	{
		// The player is grounded if a circlecast to the groundcheck position hits anything designated as ground
		grounded = Physics2D.OverlapCircle(groundCheck.position, groundedRadius, whatIsGround);
		anim.SetBool("Ground", grounded);
		jumpTimer += Time.deltaTime;
		if(warpMode == 0){
			// Damage sets cantMoveTimer to 0.5, so input is ignored for half a second of
			// knockback.
			if(cantMoveTimer < 0) Move();
		}
		else{
			GetComponent<Rigidbody2D>().velocity = Vector3.up * Mathf.Sign(warpTgtY - transform.position.y) * 10;
			// Ends the warp once the body passes warpTgtY. For example, warping up toward 15.6 and
			// reaching 15.7 turns the sign to -1, which restores control, visibility and
			// colliders.
			if(Mathf.Sign(warpMode) != Mathf.Sign(warpTgtY - transform.position.y)){
				warpMode = 0;
				GetComponent<Rigidbody2D>().velocity = Vector3.zero;
				GetComponent<Renderer>().enabled = true;
				foreach(Collider2D col in collider2Ds){
					col.enabled = true;
				}
			}
		}

		if(GM.playerFloor >= 256){
			if(!GM.gameOver){
				GM.gameClear = true;
			}
		}
	}

	void Update(){
		if(Input.GetButtonDown("Attack")){
			if(gunHandTimer<0){
				Vector3 atkPos;
				// The first attack appears (2 + GM.zRangeUG) * 0.2 units ahead, which is 0.4 with
				// no upgrade. PlayerAttack recomputes this offset each frame from the flipped
				// scale set below.
				if(facingRight) atkPos = transform.position + new Vector3((2+GM.zRangeUG)*0.2f, 0, 0);
				else atkPos = transform.position + new Vector3(-(2+GM.zRangeUG)*0.2f, 0, 0);
				GameObject go;
				go = (GameObject)Instantiate(attack, atkPos, Quaternion.identity);
				// The 0.25 s gunHandTimer is the shared cooldown of both attacks and is also how
				// long the gun hand shows.
				gunHandTimer = 0.25f;
				if(!facingRight) go.transform.localScale = new Vector3(-1, 1, 1);

				SE.audioSources[8].Play();
			}
		}
		if(Input.GetButtonDown("Attack2")){
			if(GM.fuel>1f){
				if(gunHandTimer<0){
					Vector3 atkPos;
					if(facingRight) atkPos = transform.position + new Vector3(0.2f, 0, 0);
					else atkPos = transform.position + new Vector3(-0.2f, 0, 0);
					GameObject go;
					go = (GameObject)Instantiate(attack2, atkPos, Quaternion.identity);
					GM.fuel -= 1f;
					gunHandTimer = 0.25f;
					if(facingRight) go.GetComponent<Rigidbody2D>().velocity = 20 * Vector2.right;
					else{
						go.GetComponent<Rigidbody2D>().velocity = -20 * Vector2.right;
						go.transform.localScale = new Vector3(-1, 1, 1);
					}

					SE.audioSources[0].Play();
				}
			}
		}
		invincibleTimer -= Time.deltaTime;
		cantMoveTimer -= Time.deltaTime;
		gunHandTimer -= Time.deltaTime;


		if(invincibleTimer>0){
			// Blinks with a 0.1 s period, hidden for the upper half of each period; after game over
			// the blink never shows it again.
			if(invincibleTimer%0.1f>0.05f){
				GetComponent<Renderer>().enabled = false;
			}
			else{
				if(!GM.gameOver){
					GetComponent<Renderer>().enabled = true;
				}
			}
		}
		if(gunHandTimer>0){
			gunHand.GetComponent<Renderer>().enabled = GetComponent<Renderer>().enabled;
		}
		else{
			gunHand.GetComponent<Renderer>().enabled = false;
		}
		if(warpMode != 0) GetComponent<Renderer>().enabled = false;

	}

	void OnTriggerStay2D (Collider2D other){
		if(Input.GetButton("Down")){
			if(warpMode == 0){
				if(other.tag == "Upstairs" || other.tag == "Downstairs"){
					if(other.tag == "Upstairs") {
						// A trigger at y = 10 gives a target of 15.6 for Upstairs or 2.8 for
						// Downstairs.
						warpTgtY = other.transform.position.y + 6.4f - 0.8f;
						warpMode = 1;
					} else {
						warpTgtY = other.transform.position.y - 6.4f - 0.8f;
						warpMode = -1;
					}
					GetComponent<Renderer>().enabled = false;
					// The colliders stay off until FixedUpdate ends the warp, letting the body
					// pass through floors.
					foreach(Collider2D col in collider2Ds){
						col.enabled = false;
					}
					SE.audioSources[7].Play();
				}
			}
		}

		if(other.tag == "TeslaAttack"){
			GM.teslaAttacking = true;
			if(GM.fuel>1f){
				GM.fuel -= Time.deltaTime;
			}
		}
	}

	void OnCollisionEnter2D(Collision2D other){
		if(other.collider.tag == "Enemy" || other.collider.tag == "SpawnedEnemy"){
			if(invincibleTimer <0 ){
				Damage(other.transform.position);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other){
		if(other.tag == "EnemyAttack" || other.tag == "Trap"){
			if(invincibleTimer <0 ){
				Damage(other.transform.position);
			}
		}
	}

	void Damage(Vector3 enemyPos){
		// Fuel loss shrinks by 10% per defense upgrade: 16 at level 0, and 16 * 0.81 = 12.96 at
		// level 2.
		GM.fuel -= 16f * Mathf.Pow(0.9f, GM.defenseUG);
		invincibleTimer = 1.5f;
		cantMoveTimer = 0.5f;
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		// Velocity is zeroed first, so the impulse of 10 up and 10 away from the source gives the
		// same knockback whatever the prior motion.
		GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Sign(transform.position.x - enemyPos.x) * 10, 10), ForceMode2D.Impulse); 
		SE.audioSources[4].Play();
		if(GM.fuel <= 0){
			Instantiate(deathEffect, transform.position, Quaternion.identity);
			GetComponent<Renderer>().enabled = false;
			gunHand.GetComponent<Renderer>().enabled = false;
			collider2Ds[0].enabled = false;
			collider2Ds[1].enabled = false;
			GetComponent<Rigidbody2D>().isKinematic = true;
			SE.audioSources[2].Stop();
			if(!GM.gameClear){
				GM.gameOver = true;
			}
			// Removes only this component, so input and callbacks stop while the hidden object
			// remains.
			Destroy(this);
		}
	}


	public void Move()
	{
		bool jump;
		// Move the character
		float move = Input.GetAxis("Horizontal");
		jumpTime = 0.4f;
		if(Input.GetButton("Up")) jump = true;
		else jump = false;


		if(move!=0) anim.SetBool("Move", true);
		else anim.SetBool("Move", false);

		if(grounded || airControl)
		{
			// Horizontal speed is 12 per unit of input plus the groundSpeed from GroundSpeedCheck;
			// vertical velocity is kept.
			GetComponent<Rigidbody2D>().velocity = new Vector2(move*12,  GetComponent<Rigidbody2D>().velocity.y) + groundSpeedCheck.groundSpeed;
			// If the input is moving the player right and the player is facing left...
			if (move > 0 && !facingRight)
				// ... flip the player.
				Flip();
			// Otherwise if the input is moving the player left and the player is facing right...
			else if (move < 0 && facingRight)
				// ... flip the player.
				Flip();
		}

		// If the player should jump...
		if(grounded && canJump) {
			// canJump is restored only by releasing Up on the ground, so holding Up through a
			// landing does not jump again.
			jumpTimer = 0;
		}

		if(!jump){
			jumpTimer = jumpTime;
			canDoubleJump = true;
			if(grounded){
				canDoubleJump = false;
				canJump = true;
			}
		}

		// Vertical velocity is held at jumpVelocity for 0.4 s. The sound plays only on the step
		// where the timer was just reset to 0.
		if(jumpTimer < jumpTime){
			canJump = false;
			GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, jumpVelocity);
			anim.SetBool("Jump", true);
			if(jumpTimer == 0){
				SE.audioSources[1].Play();
			}
		}
		else{
			anim.SetBool("Jump", false);
		}
		// A double jump needs Up released and pressed again in the air. Each held step accelerates
		// upward at 100 units/s² until jumpVelocity is reached, burning FUEL_CONSUMPTION fuel per
		// second.
		if(jump && canDoubleJump && GM.fuel>1f){
			if(GetComponent<Rigidbody2D>().velocity.y < jumpVelocity){
				GetComponent<Rigidbody2D>().velocity += Vector2.up * 100 * Time.deltaTime;
				GM.fuel -= Time.deltaTime * GM.FUEL_CONSUMPTION;
			}
			anim.SetBool("DoubleJump", true);
			// The sound starts once per hold; releasing Up resets the trigger and stops that
			// source.
			if(doubleJumpSoundTrigger){
				SE.audioSources[2].Play();
			}
			doubleJumpSoundTrigger = false;
		}
		else{
			anim.SetBool("DoubleJump", false);
			doubleJumpSoundTrigger = true;
			SE.audioSources[2].Stop();
		}
	}

	void Flip ()
	{
		// Switch the way the player is labelled as facing.
		facingRight = !facingRight;
		
		// Multiply the player's x local scale by -1.
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
	}
}
