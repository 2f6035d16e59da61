/*
 * Player controller. Update turns pause state, keyboard input and the static move flags into
 * m_horizontal, and handles the jump and shoot keys. FixedUpdate probes for ground and for a wall
 * ahead with small overlap circles, then applies horizontal velocity and flips the sprite. Doors
 * register themselves through the static instance as m_closestDoor, which OpenDoor uses. m_jumps
 * counts jumps for the double jump and resets on landing.
 */
using UnityEngine;

public class WizardController : WizardBehaviour {
	Animator m_animatorController;
	int m_animatorSpeedHash;

	float m_horizontal;

	bool m_grounded;
	/// <summary>
	/// Index 0 holds the lower wall probe and index 1 the upper one; both are refreshed every
	/// physics step.
	/// </summary>
	bool[] m_objectInFront = new bool[2];

	int m_jumps;

	[HideInInspector]
	public Door m_closestDoor;

	public static WizardController instance;

	public float maxSpeed;
	public bool doubleJump;
	public float jumpForce;

	public GameObject projectile;
	public LayerMask groundLayers;
	public LayerMask doorLayers;
	public bool dead;

	public GameObject jumpSound;
	public GameObject shootSound;

	[HideInInspector]
	public bool m_facingRight = true;		// For determining which way the player is currently facing.

	public float projectileOffset;

	/// <summary>
	/// Static flags that this class does not set; when either is true it overrides the keyboard
	/// axis in Update.
	/// </summary>
	public static bool moveLeft;
	public static bool moveRight;

	void Awake(){
		instance = this;

		m_animatorController = animator;
		m_animatorSpeedHash = Animator.StringToHash( "Speed");

		shootSound = GameObject.Find ("Shoot");
		jumpSound = GameObject.Find ("Jump");
	}

	void FixedUpdate(){
		// The wizard counts as grounded when a 0.2-radius circle at the bottom edge of the
		// renderer bounds overlaps groundLayers.
		m_grounded  				= (Physics2D.OverlapCircle( new Vector2( transform.position.x, transform.position.y - GetComponent<Renderer>().bounds.extents.y), 0.2f, groundLayers) ) ? true : false;

		m_animatorController.SetBool( "Jump", !m_grounded);

		// if we are moving towards a wall, do not add velocity.
		if( m_facingRight){
			// Wall probes sit half an x extent ahead of the centre and half a y extent below and
			// above it. With extents (0.5, 1), facing right at (0, 0), they test (0.25, -0.5) and
			// (0.25, 0.5).
			m_objectInFront[0]  	= (Physics2D.OverlapCircle( new Vector2(( transform.position.x + GetComponent<Renderer>().bounds.extents.x/2), transform.position.y - GetComponent<Renderer>().bounds.extents.y/2), 0.1f, groundLayers) ) ? true : false;
			m_objectInFront[1]  	= (Physics2D.OverlapCircle( new Vector2(( transform.position.x + GetComponent<Renderer>().bounds.extents.x/2), transform.position.y + GetComponent<Renderer>().bounds.extents.y/2), 0.1f, groundLayers) ) ? true : false;
		} else {
			m_objectInFront[0]  	= (Physics2D.OverlapCircle( new Vector2(( transform.position.x - GetComponent<Renderer>().bounds.extents.x/2), transform.position.y - GetComponent<Renderer>().bounds.extents.y/2), 0.1f, groundLayers) ) ? true : false;
			m_objectInFront[1]  	= (Physics2D.OverlapCircle( new Vector2(( transform.position.x - GetComponent<Renderer>().bounds.extents.x/2), transform.position.y + GetComponent<Renderer>().bounds.extents.y/2), 0.1f, groundLayers) ) ? true : false;
		}

		// If either probe hits or the wizard is dead, the x velocity is left unchanged and only
		// the walk animation speed is set to zero.
		if( !m_objectInFront[0] && !m_objectInFront[ 1] && !dead ){
			rigidbody2D.velocity	= new Vector2( m_horizontal * maxSpeed, rigidbody2D.velocity.y);
			m_animatorController.SetFloat( m_animatorSpeedHash, Mathf.Abs( m_horizontal));
		} else {
			m_animatorController.SetFloat( m_animatorSpeedHash, 0);
		}

		if( m_horizontal > 0 && !m_facingRight){
			Flip();
		} else if( m_horizontal < 0 && m_facingRight){
			Flip();
		}
	}

	void Update(){
		// Escape toggles pause, so the same key both pauses and resumes.
		if( Input.GetKeyDown(KeyCode.Escape))
			PixelData.paused = !PixelData.paused;

		// Zero input here makes FixedUpdate set horizontal velocity to zero while paused.
		if( PixelData.paused || dead) {
			SetMovement( Vector2.zero);
			return;
		}

		if( m_grounded){
			// The jump count resets only when grounded and not rising. This keeps the frames right
			// after a jump, while the wizard still touches ground, from clearing it.
			if( rigidbody2D.velocity.y <= 0){
				m_jumps = 0;
			}
		}

		if (moveLeft) {
			SetMovement( new Vector2( -1, 0));
		} 

		// If both flags are true, this call runs last and right wins.
		if (moveRight) {
			SetMovement( new Vector2( 1, 0));
		}

		if (!moveLeft && !moveRight) {
			SetMovement( new Vector2( Input.GetAxis("Horizontal"), 0));
		} // else - do nothing since either left or right is pressed!

		if( Input.GetKeyDown( KeyCode.W)){
			Jump();
		}

		if( Input.GetKeyDown( KeyCode.Space)){
			Shoot();
		}
	}

	public void SetMovement( Vector2 vector){
		m_horizontal = vector.x;
	}

	/// <summary>
	/// Shoot this instance.
	/// </summary>
	public void Shoot(){
		if( PixelData.paused || dead) return;

		if (!PixelData.muteAudio) {
			shootSound.GetComponent<AudioSource> ().Play ();
		}

		Vector3 projectilePos = Vector3.zero;

		// The projectile spawns 0.4 units toward the facing side and projectileOffset below the
		// centre, using the wizard's rotation.
		if( m_facingRight){
			projectilePos = new Vector3( transform.position.x+0.4f, transform.position.y-projectileOffset, transform.position.z);
		} else {
			projectilePos = new Vector3( transform.position.x-0.4f, transform.position.y-projectileOffset, transform.position.z);
		}

		Instantiate( projectile, projectilePos, transform.rotation);
	}

	/// <summary>
	/// Opens the door.
	/// Use this for opening the doors that have locks.
	/// </summary>
	public void OpenDoor(){
		// Door trigger events set and clear m_closestDoor, so with no door nearby this does
		// nothing.
		if( m_closestDoor != null) {
			m_closestDoor.Open();
			return;
		}
	}

	/// <summary>
	/// Jump this instance.
	/// Basically just adding velocity for the y axis.
	/// </summary>
	public void Jump(){
		if( PixelData.paused || dead) return;
	
		// A ground jump sets m_jumps to 1, and with doubleJump one more air jump is allowed while
		// m_jumps is below 2. Walking off a ledge leaves m_jumps at 0, so two air jumps are then
		// possible.
		if( m_grounded) {
			m_grounded = false;
			if( !PixelData.muteAudio)
				jumpSound.GetComponent<AudioSource>().Play();
			// Vertical velocity is zeroed before the force is added, so each jump starts from zero
			// vertical speed whether the wizard was rising or falling.
			rigidbody2D.velocity	= new Vector2( rigidbody2D.velocity.x, 0);
			rigidbody2D.AddForce( new Vector2( 0, jumpForce));
			m_jumps++;
		} else if( doubleJump && m_jumps < 2){
			if( !PixelData.muteAudio)
				jumpSound.GetComponent<AudioSource>().Play();
			m_grounded = false;
			rigidbody2D.velocity	= new Vector2( rigidbody2D.velocity.x, 0);
			
			rigidbody2D.AddForce( new Vector2( 0, jumpForce));
			m_jumps++;
		}
	}

	/// <summary>
	/// Flip the player.
	/// </summary>
	void Flip(){
		// Switch the way the player is labelled as facing.
		m_facingRight = !m_facingRight;

		// Multiply the player's x local scale by -1.
		Vector3 localScale = transform.localScale;
		// Negating the x scale mirrors the sprite and any child objects.
		localScale.x *= -1;
		transform.localScale = localScale;
	}
}
