using UnityEngine;

/// <summary>
/// Patrols ledges until hit, then chases the player and stops turning at ledges.
/// </summary>
[AddComponentMenu ("Pixel Wizard/Enemies/Skeleton Controller")]
public class SkeletonController : EnemyController {

	#region Public attributes
	/// <summary>
	/// The ground layers.
	/// </summary>
	public LayerMask groundLayers;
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
	/// <summary>
	/// The target.
	/// </summary>
	private Transform m_player;
	#endregion

	#region FixedUpdate event from Unity engine
	/// <summary>
	/// Implementation to move the enemy.
	/// </summary>
	void FixedUpdate ()
	{
		//Move the enemy in the horizontal direction
		Move (m_horizontal, maxSpeed);

		// While chasing, ledge checks are skipped so it can walk off edges toward the player.
		if (!takenDamage) {
			// If the skeleton is near the end of the sprite and is not in a ledge	
			if ((!Physics2D.OverlapPoint (new Vector2 ((transform.position.x + m_horizontal), transform.position.y), groundLayers))) {
				// Both probes sit a full unit ahead, one at body height and one a unit lower.
				if (!Physics2D.OverlapPoint (new Vector2 ((transform.position.x + m_horizontal), transform.position.y - 1), groundLayers)) {
					// Turn the enemy to the opposite side
					m_horizontal *= -1;
				}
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
		
		// Someone has been attacked? Stalk actions
		if (takenDamage) {
			// Try to find anyone to attack
			m_player = FindTarget ();
			
			// Attack the player if it's near
			if (m_player) {
				// The facing passed in was already updated above this step.
				Attack (m_player, transform, m_facingRight);
			} else {
				// With no target left the skeleton returns to patrolling.
				takenDamage = false;
			}
		}	
	}

	/// <summary>
	/// Attack the specified player, enemy and facingRight.
	/// </summary>
	/// <param name="player">Player.</param>
	/// <param name="enemy">Enemy.</param>
	/// <param name="facingRight">If set to <c>true</c> facing right.</param>
	private void Attack (Transform player, Transform enemy, bool facingRight)
	{
		// If the player is in the left side of the enemy
		if (m_player.position.x < enemy.position.x) {
			// Check if the enemy is looking right. If so turn the movement direction
			if (facingRight) {
				// Reversing the movement makes the next step's facing check turn it toward the
				// player.
				m_horizontal *= -1;
			}
		}
		
		// Mirror of the check above for the player on the right.
		if (m_player.position.x > enemy.position.x && !facingRight) {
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
		// Gizmos use sprite bounds; the probes use a fixed one unit offset.
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + GetComponent<Renderer>().bounds.extents.x * m_horizontal), transform.position.y), 0.1f);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + GetComponent<Renderer>().bounds.size.x * m_horizontal), transform.position.y - 1), 0.1f);
	}
	#endregion
}
