using UnityEngine;

/// <summary>
/// Walks until it meets a wall and gets faster each time it is hit.
/// </summary>
[AddComponentMenu ("Pixel Wizard/Enemies/Frank Controller")]
public class FrankController : EnemyController {
	#region Public attributes
	/// <summary>
	/// Layers for the ground passed to unity.
	/// </summary>
	public LayerMask groundLayers;
	/// <summary>
	/// The speed increment.
	/// </summary>
	public float speedIncrement;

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
		// Speed up movement if the enemy has just been hit
		if (justHit) {
			// Each hit adds speedIncrement permanently; there is no upper limit in this code.
			maxSpeed += speedIncrement;
			// Cleared so one hit raises speed only once.
			justHit = false;
		}

		//Move the enemy in the horizontal direction
		Move (m_horizontal, maxSpeed);
		
		// If the enemy is crashed with a wall
		if ((Physics2D.OverlapPoint (new Vector2 ((transform.position.x + m_horizontal), transform.position.y), groundLayers))) {
			// Turn the enemy to the opposite side
			m_horizontal *= -1;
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
		// The red sphere uses half the sprite width while the wall probe uses one unit ahead.
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + GetComponent<Renderer>().bounds.extents.x * m_horizontal), transform.position.y), 0.1f);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + GetComponent<Renderer>().bounds.size.x * m_horizontal), transform.position.y - 1), 0.1f);
	}
	#endregion
}
