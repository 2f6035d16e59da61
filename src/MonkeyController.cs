using UnityEngine;

/// <summary>
/// Walks ledges and throws spinning projectiles at the player when within attackRange.
/// </summary>
public class MonkeyController :EnemyController {
	#region Public attributes

	/// <summary>
	/// The anim.
	/// </summary>
	public Animator anim;

	/// <summary>
	/// The ground layers.
	/// </summary>
	public LayerMask groundLayers;
	/// <summary>
	/// The fire rate.
	/// </summary>
	public float fireRate;
	/// <summary>
	/// The attack range.
	/// </summary>
	public float attackRange;
	/// <summary>
	/// The projectile.
	/// </summary>
	public GameObject projectile;
	#endregion

	#region Internal attributes

	/// <summary>
	/// The target.
	/// </summary>
	private Transform m_player;
	/// <summary>
	/// The next usage of the fire rate.
	/// </summary>
	private float m_nextUsage;


	#endregion

	#region Private attributes
	/// <summary>
	/// Control the orientation of the enemy.
	/// </summary>
	private bool m_facingRight = true;

	/// <summary>
	/// Determines the direction of the enemy.
	/// </summary>
	private float m_horizontal = 1;
	#endregion

	#region Update implementation from MonoBehaviour

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start(){
		// Assign the animation component
		anim = GetComponent<Animator>();
	}

	/// <summary>
	/// FixedUpdate this instance.
	/// </summary>
	void FixedUpdate ()
	{
		// Assigns the player
		m_player = FindTarget ();

		// Move action when enemy see the player and attack
		if (m_player) {

			// Attack if the player is close
			if(Vector3.Distance(transform.position, m_player.position) < attackRange){
				// Attack the player, he is near
				Attack();
				// Change the animation
				anim.SetBool("Attack",true);
			}else{
				// Move the enemy
				MoveMonkey();
				// Change the animation
				anim.SetBool("Attack",false);
			}
		} else {
			// Without a target the monkey only patrols.
			MoveMonkey();
			// Keeps the attack animation off while there is no target.
			anim.SetBool("Attack",false);
		}
		
		// Check for a ledge in front of the enemy
		if ((!Physics2D.OverlapPoint (new Vector2 ((transform.position.x + 0.4f * m_horizontal), transform.position.y), groundLayers))) {
			// Example: at x = 5 facing right, probes at x = 5.4 and at x = 5.2, one unit lower.
			if (!Physics2D.OverlapPoint (new Vector2 ((transform.position.x + 0.2f * m_horizontal), transform.position.y - 1), groundLayers)) {
				// Turns only if neither probe finds ground.
				m_horizontal *= -1;
			}
		}
		
		// Check around the enemy
		if (m_horizontal > 0 && !m_facingRight) {
			// Change the direction to look
			m_facingRight = !m_facingRight;
			// Flip the enemy
			Flip ();
		} else if (m_horizontal < 0 && m_facingRight) {
			// Change the direction to look
			m_facingRight = !m_facingRight;
			// Flip the enemy
			Flip ();
		}	

	}
	#endregion

	#region Guizmo drawing
	/// <summary>
	/// Implementation to draw helper lines.
	/// </summary>
	void OnDrawGizmos ()
	{
		// Matches the probe offsets in FixedUpdate exactly.
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + 0.4f * m_horizontal), transform.position.y), 0.1f);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + 0.2f * m_horizontal), transform.position.y - 1), 0.1f);
	}
	#endregion

	#region Move the enemy

	/// <summary>
	/// Moves the monkey.
	/// </summary>
	void MoveMonkey(){
		// Move the enemy
		Move (m_horizontal, maxSpeed);
	}
	#endregion

	#region Attack implementation for the enemy
	/// <summary>
	/// Attack the target
	/// </summary>
	void Attack(){
		// Validates if the attack behaviour is needed
		if (Time.time > m_nextUsage) {
			// Set the next usage of the fire, is the right use of the fire rate
			m_nextUsage = Time.time + fireRate;
			
			// To reverse the projectile direction if the enemy is facing left
			var direction = (m_facingRight == false) ? -1 : 1;
			
			// Create coconut
			var coconut = (GameObject)Instantiate (projectile, 
			               transform.position + Vector3.right * direction / 2, Quaternion.identity);
			
			// Remember that we can change enemy trajectory
			coconut.GetComponent<EnemyProjectile> ().speed *= direction;
			// Rotate it
			coconut.GetComponent<Rigidbody2D>().AddTorque(1);
			
			// Animate the enemy attack
			anim.SetTrigger("Fire");
			
			// If the player is behind the enemy change the movement direction	
			if (m_facingRight) {
				// Only checked when a shot is fired, so turning toward the player waits for
				// fireRate.
				if (m_player.position.x < transform.position.x) {
					// m_player is set here, since Attack is only called with a target in range.
					m_horizontal *= -1;
				}
			}
			
			// Checks the facing recorded before this step's flip.
			if (!m_facingRight) {
				// The flip itself happens on the next step's facing check.
				if (m_player.position.x > transform.position.x) {
					// Reverses patrol direction so the monkey faces the player.
					m_horizontal *= -1;
				}
			}
		}
	}
	#endregion
}
