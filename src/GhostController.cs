using UnityEngine;

/// <summary>
/// Floats back and forth between walls while fading in and out.
/// </summary>
[AddComponentMenu ("Pixel Wizard/Enemies/Ghost Controller")]
public class GhostController : EnemyController {
	#region Public attributes
	/// <summary>
	/// Layers considered as walls.
	/// </summary>
	public LayerMask groundLayers;
	/// <summary>
	/// Determines the initial movement direction.
	/// </summary>
	public bool left;
	/// <summary>
	/// Fade rate.
	/// </summary>
	public float fadeRate;
	#endregion
	
	#region Internal attributes
	/// <summary>
	/// When we have to go fade up or down.
	/// </summary>
	private bool m_fadeUp;
	/// <summary>
	/// Internal sprite object.
	/// </summary>
	private SpriteRenderer m_sprite;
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
	
	#region Start and FixedUpdate events from Unity engine
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		// Moves to left the first time
		if (left) {
			// Applied before the first step, so the facing check then flips the sprite to match.
			m_horizontal *= -1;
		}
		
		// Assign the sprite
		m_sprite = GetComponent<SpriteRenderer> ();
		// Start fully faded out
		m_sprite.color = new Color (1, 1, 1, 0);
	}

	/// <summary>
	/// This whole thing is to implement a Fade in and fade out element to create a more spooky ghost for the level.
	/// </summary>
	void FixedUpdate ()
	{
		// Alpha starts at 0 from Start, so the first step fades up.
		var c = m_sprite.color;
		
		// Sets the behaviour for the fade in and out of the sprites
		if (c.a <= 0) {
			// Remember is reaching the end and will go fade up
			m_fadeUp = true;
		}
		
		// Direction switches only at the ends, giving a fade cycle of about 1/fadeRate steps each
		// way.
		if (m_sprite.color.a >= 1) {
			// Remember is reaching the end and will go fade down
			m_fadeUp = false;
		}
		
		// Only one of the two fades runs per step because m_fadeUp is not changed between these
		// checks.
		if (!m_fadeUp) {
			// As this record is one frame before the end need to active the fade down
			FadeDown ();
		}
		
		// Example: fadeRate 0.05 takes about 20 physics steps from 0 to 1.
		if (m_fadeUp) {
			// As this record is one frame before the end need to active the fade up
			FadeUp ();
		}
		
		//Move the enemy in the horizontal direction
		Move (m_horizontal, maxSpeed);
		// If the ghost is crashed with a wall
		if ((Physics2D.OverlapPoint (new Vector2 ((transform.position.x + (m_horizontal) / 2), transform.position.y), groundLayers))) {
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
	
	#region Fade implementation
	/// <summary>
	/// Function to implement the Fade up method
	/// </summary>
	void FadeUp ()
	{
		// Color setters clamp alpha to 0..1, so reading it back never exceeds 1.
		float fadeAmount = m_sprite.color.a;
		
		// Alpha of exactly 1 still adds fadeRate, but the stored value stays clamped at 1.
		if (fadeAmount <= 1) {
			fadeAmount += fadeRate;
			m_sprite.color = new Color (1, 1, 1, fadeAmount);    
                    
		} else {
			// Returning early changes nothing here; the else branch has no effect.
			return;
		}
	}

	/// <summary>
	/// Function to implement the Fade down method
	/// </summary>
	void FadeDown ()
	{
		// Tint is reset to white on each write, so only alpha is animated.
		float fadeAmount = m_sprite.color.a;
		
		// The value can go below 0 before clamping, which lands exactly on 0.
		if (fadeAmount > 0) {
			fadeAmount -= fadeRate;
			m_sprite.color = new Color (1, 1, 1, fadeAmount);    
		} else {
			// No effect beyond ending the method.
			return;
		}
	}
	#endregion
	
	#region Guizmo drawing
	/// <summary>
	/// Implementation to draw helper lines.
	/// </summary>
	void OnDrawGizmos ()
	{
		// The red sphere shows half the sprite width; the wall probe uses half a unit.
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + GetComponent<Renderer>().bounds.extents.x * m_horizontal), transform.position.y), 0.1f);
	}
	#endregion
}
