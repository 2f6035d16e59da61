using UnityEngine;

/// <summary>
/// Patrols ledges and fires every fireRate seconds toward its facing, whether or not a player is
/// near.
/// </summary>
[AddComponentMenu ("Pixel Wizard/Enemies/RedWolf Controller")]
public class RedWolfController : EnemyController {
	#region Public attributes

	/// <summary>
	/// The ground layers.
	/// </summary>
	public LayerMask groundLayers;
	/// <summary>
	/// The projectile.
	/// </summary>
	public GameObject projectile;
	/// <summary>
	/// The fire rate.
	/// </summary>
	public float fireRate;

	#endregion

	#region Private attributes

	/// <summary>
	/// The next usage of the fire rate.
	/// </summary>
	private float m_nextUsage;
	/// <summary>
	/// Control the orientation of the enemy.
	/// </summary>
	private bool m_facingRight = true;
		
	/// <summary>
	/// Determines the direction of the enemy.
	/// </summary>
	private float m_horizontal = 1;
	#endregion

	#region FixedUpdate event from Unity engine
	/// <summary>
	/// Implementation to move the enemy.
	/// </summary>
	void FixedUpdate ()
	{
		//Move the enemy in the horizontal direction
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

		
		// If the enemy is near a ledge
		if ((!Physics2D.OverlapPoint (new Vector2 ((transform.position.x + m_horizontal), transform.position.y), groundLayers))) {
			// The ledge is closed? (Check for two pixels ahead)
			if (!Physics2D.OverlapPoint (new Vector2 ((transform.position.x + (0.2f * m_horizontal)), transform.position.y - 1), groundLayers)) {
				// Move in the opposite direction and turn the enemy to the opposite side
				m_horizontal *= -1;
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
	
	#region Guizmo drawing
	/// <summary>
	/// Implementation to draw helper lines.
	/// </summary>
	void OnDrawGizmos ()
	{
		// The red sphere uses half the sprite width; the ledge probes use one unit and 0.2 units.
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + GetComponent<Renderer>().bounds.extents.x * m_horizontal), transform.position.y), 0.1f);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + GetComponent<Renderer>().bounds.size.x * m_horizontal), transform.position.y - 1), 0.1f);
	}
	#endregion
}
