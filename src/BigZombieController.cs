using UnityEngine;

/// <summary>
/// Walks back and forth, turning only where there is neither ground ahead nor ground one unit
/// below.
/// </summary>
[AddComponentMenu ("Pixel Wizard/Enemies/BigZombie Controller")]
public class BigZombieController : EnemyController {

	#region Public attributes
	/// <summary>
	/// Layers for the ground passed to unity.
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
	/// Implementation to move the big zombie.
	/// </summary>
	void FixedUpdate ()
	{
		//Move the enemy in the horizontal direction
		Move (m_horizontal, maxSpeed);
		
		// If the zombie is near the end of the sprite and is not in a ledge	
		 if ((!Physics2D.OverlapPoint (new Vector2 ((transform.position.x + m_horizontal), transform.position.y), groundLayers))) {
			// Probes sit a full unit ahead of the centre; the gizmos use the renderer bounds
			// instead, so they may not match the probes.
			if (!Physics2D.OverlapPoint (new Vector2 ((transform.position.x + m_horizontal), transform.position.y - 1), groundLayers)) {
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
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + GetComponent<Renderer>().bounds.extents.x * m_horizontal), transform.position.y), 0.1f);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + GetComponent<Renderer>().bounds.size.x * m_horizontal), transform.position.y - 1), 0.1f);
	}
	#endregion
}
