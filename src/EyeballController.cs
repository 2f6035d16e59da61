using UnityEngine;

/// <summary>
/// Stationary shooter: wakes when the player is within huntingRange, then fires every fireRate
/// seconds toward its facing side.
/// </summary>
[AddComponentMenu ("Pixel Wizard/Enemies/Eyeball Controller")]
public class EyeballController : EnemyController {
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

	#region FixedUpdate implementation from Monobehaviour

	/// <summary>
	/// FixedUpdate this instance.
	/// </summary>
	void FixedUpdate ()
	{
		// Assigns the player
		m_player = FindTarget ();
		
		// Move action when enemy see the player and attack
		if (m_player) {
			// Wakes up the enemy if player is close
			if (Vector3.Distance (transform.position, m_player.position) < huntingRange) {
				// Sets the hunt status when player is near
				takenDamage = true;
			}
			
			// Validate if the fireball can be used
			if (takenDamage && Time.time > m_nextUsage) {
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
			
			// If the player is behind the enemy the enemy sees this way, this check happens always (player detected or not)
			if (m_player.position.x < transform.position.x && m_facingRight) {
				// The eyeball never moves, so facing is driven only by where the player is.
				Flip ();
		
				// Ensure is the correct look side
				m_facingRight = false;
			}
			
			// Turning here also changes the side of the next shot, since direction is read from
			// m_facingRight.
			if (m_player.position.x > transform.position.x && !m_facingRight) {
				Flip ();
			
				// Ensure is the correct look side
				m_facingRight = true;
			}
		}
	}
	#endregion

	#region Guizmo drawing
	/// <summary>
	/// Implementation to draw helper lines.
	/// </summary>
	void OnDrawGizmos ()
	{
		// m_horizontal never changes in this class, so the gizmos always point right.
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + GetComponent<Renderer>().bounds.extents.x * m_horizontal), transform.position.y), 0.1f);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + GetComponent<Renderer>().bounds.size.x * m_horizontal), transform.position.y - 1), 0.1f);
	}
	#endregion
}
