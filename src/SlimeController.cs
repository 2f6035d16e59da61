using UnityEngine;

/// <summary>
/// Patrols and turns where there is no ground ahead or just below.
/// </summary>
[AddComponentMenu ("Pixel Wizard/Enemies/Slime Controller")]
public class SlimeController : EnemyController {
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

	#endregion

	#region FixedUpdate event from Unity engine
	/// <summary>
	/// Implementation to move the slime.
	/// </summary>
	void FixedUpdate ()
	{
		//Move the enemy in the horizontal direction
		Move (m_horizontal, maxSpeed);
		
		// If the slime is near the end of the sprite and is not in a ledge	
		if ((!Physics2D.OverlapPoint (new Vector2 ((transform.position.x + 0.4f * m_horizontal), transform.position.y), groundLayers))) {
			// Example: at x = 0 facing right, probes at x = 0.4 and at x = 0.2, one unit lower.
			if (!Physics2D.OverlapPoint (new Vector2 ((transform.position.x + 0.2f * m_horizontal), transform.position.y - 1f), groundLayers)) {
				// Turn the enemy to the opposite side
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
		// Matches the probe offsets used in FixedUpdate.
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + 0.4f * m_horizontal), transform.position.y), 0.1f);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + 0.2f * m_horizontal), transform.position.y - 1), 0.1f);
	}
	#endregion
}
