using UnityEngine;

/// <summary>
/// Wakes when the player is within huntingRange, then runs, fires on a timer, sometimes turns at
/// random and jumps at ledges.
/// </summary>
[AddComponentMenu ("Pixel Wizard/Enemies/Demon Controller")]
public class DemonController : EnemyController {
	#region Public attributes
	/// <summary>
	/// The ground layers.
	/// </summary>
	public LayerMask groundLayers;
	/// <summary>
	/// The hunting range.
	/// </summary>
	public float huntingRange;
	/// <summary>
	/// The jump force.
	/// </summary>
	public float jumpForce;
	/// <summary>
	/// The fire rate.
	/// </summary>
	public float fireRate;
	/// <summary>
	/// The projectile.
	/// </summary>
	public GameObject projectile;
	#endregion
	
	#region Internal attributes
	/// <summary>
	/// Control the orientation of the enemy.
	/// </summary>
	private bool m_facingRight = true;
	/// <summary>
	/// determines horizontal direction of the enemy.
	/// </summary>
	private float m_horizontal = 1;
	/// <summary>
	/// The target.
	/// </summary>
	private Transform m_player;
	/// <summary>
	/// The next usage of the fire rate.
	/// </summary>
	private float m_nextUsage;
	/// <summary>
	/// When the enemy is in the ground.
	/// </summary>
	private bool m_grounded;
	/// <summary>
	/// The animations attached to the enemies.
	/// </summary>
	private Animator anim;
	#endregion

	#region Start implementation from Monobehaviour
	/// <summary>
	/// Called when starting.
	/// </summary>
	void Start(){
		// Assign the animation component
		anim = GetComponent<Animator>();
	}
	#endregion

	#region FixedUpdate implementation from Monobehaviour
	/// <summary>
	/// FixedUpdate this instance.
	/// </summary>
	void FixedUpdate ()
	{
		// Check if the enemy is touching the ground
		m_grounded = (bool)Physics2D.OverlapCircle (new Vector2 (transform.position.x, transform.position.y - GetComponent<Renderer>().bounds.extents.y), 0.2f, groundLayers);
		// Assigns the player
		m_player = FindTarget ();
		

		
		// Move action when enemy see the player and attack
		if (m_player) {
			// Wakes up the enemy if player is close
			if (Vector3.Distance (transform.position, m_player.position) < huntingRange) {
				// Sets the hunt status when player is near
				takenDamage = true;
			}
			
			// Enemy only moves and attack if the player is inside the hunt range
			if (takenDamage) {
				// Change the speed of the animations (running movement)
				anim.SetFloat ("speed", 1);
			
				// Move the demon
				Move (m_horizontal, maxSpeed);
				
				// Validate if the fireball can be used
				if (Time.time > m_nextUsage) {
					// Mark the next possible fire
					m_nextUsage = Time.time + fireRate;
					
					// To reverse the projectile direction if the enemy is facing left
					var direction = (m_facingRight == false) ? -1 : 1;
					
					// Create fireball
					var tempBullet = (GameObject)Instantiate (projectile, 
						transform.position + Vector3.right * direction / 2, Quaternion.identity);
						
					// Remember that we can change enemy trajectory
					tempBullet.GetComponent<EnemyProjectile> ().speed *= direction;
				}
				
				// Someone has been attacked? Stalk actions
				if (m_player) {
					// Attack the player if it's near
					Attack (m_player, transform, m_facingRight);
				} else {
						// Never reached, since this branch sits inside the outer check that
						// m_player is set.
						takenDamage = false;
				}
				
				// If the enemy is near a ledge
				if ((!Physics2D.OverlapPoint (new Vector2 ((transform.position.x + m_horizontal), transform.position.y), groundLayers))) {
					// The ledge is closed? (Check for two pixels ahead)
					if (!Physics2D.OverlapPoint (new Vector2 ((transform.position.x + m_horizontal), transform.position.y - 1), groundLayers)) {
						// Jump over the ledge if the enemy is on the ground
						if (m_grounded) {
							// Reset the ground check
							m_grounded = false;
							// Add upper force to the rigidbody
							rigidbody2D.AddForce (new Vector2 (0, jumpForce));
						}
					}
				}
			}
			
			// If the player is behind the enemy the enemy sees this way, this check happens always (player detected or not)
			if (m_player.position.x < transform.position.x && m_facingRight) {
				// Facing is set directly here, unlike the toggle below, so the two checks cannot
				// flip it twice.
				Flip ();
		
				// Ensure is the correct look side
				m_facingRight = false;
			}
			
			// Facing the player may disagree with m_horizontal; the check below flips back to the
			// movement direction in the same step.
			if (m_player.position.x > transform.position.x && !m_facingRight) {
				Flip ();
			
				// Ensure is the correct look side
				m_facingRight = true;
			}
		}
		
		// If the movement direction is left and the enemy is facing right or the movement 
		// direction is right and the enemy is facing left flip the enemy
		if (m_horizontal > 0 && !m_facingRight) {
			// Flip the enemy, this changes the mirror view
			m_facingRight = !m_facingRight;
			
			// Flip the enemy
			Flip ();
		} else if (m_horizontal < 0 && m_facingRight) {
			// Flip the enemy, this changes the mirror view
			m_facingRight = !m_facingRight;
			
			// Flip the enemy
			Flip ();
		}		
	}	
	#endregion
	
	#region Enemy attack

	/// <summary>
	/// Attack the player.
	/// </summary>
	/// <param name="player">Player.</param>
	/// <param name="enemy">Enemy.</param>
	/// <param name="facingRight">If set to <c>true</c> facing right.</param>
	void Attack (Transform player, Transform enemy, bool facingRight)
	{
		// Random crazy movement effect
		var randomMove = Random.Range (0, 10);

		// If the player is in the left side of the enemy
		if (m_player.position.x < enemy.position.x) {
			// Check if the enemy is looking right. If so rotate randomly the movement direction
			if (facingRight && randomMove >= 9) {
				// Random.Range with ints excludes 10, so only 9 passes: a one in ten chance per
				// step.
				m_horizontal *= -1;
			}
		}

		// Same one in ten chance for the player on the right while the demon faces left.
		if (m_player.position.x > enemy.position.x && !facingRight && randomMove >= 9) {
			m_horizontal *= -1;
		}
	}
	#endregion

	#region Guizmo drawing
	/// <summary>
	/// Implementation to draw helper lines.
	/// </summary>
	void OnDrawGizmos ()
	{
		// The red sphere uses half the sprite width; the ledge probe itself uses one unit.
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + GetComponent<Renderer>().bounds.extents.x * m_horizontal), transform.position.y), 0.1f);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + GetComponent<Renderer>().bounds.size.x * m_horizontal), transform.position.y - 1), 0.1f);
	}
	#endregion
}
