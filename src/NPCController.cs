/*
 * Patrolling walker that moves at maxSpeed each physics step. It turns around when ground occupies
 * the point one unit ahead, or when no ground lies one unit ahead and one unit below. After
 * turning, it flips its sprite to face the new direction.
 */
using UnityEngine;

[AddComponentMenu("Pixel Wizard/NPCs/NPC Controller")]
public class NPCController : EnemyController {
	public LayerMask groundLayers;

	bool m_facingRight = true;
	float m_horizontal = 1;

	void FixedUpdate () {
		Move( m_horizontal, maxSpeed);

		if( Physics2D.OverlapPoint(new Vector2( transform.position.x+m_horizontal, transform.position.y), groundLayers) 
			|| !Physics2D.OverlapPoint(new Vector2( transform.position.x+m_horizontal, transform.position.y-1), groundLayers) ) {
			// Negating m_horizontal reverses direction; the facing check below then calls Flip
			// once to match.
			m_horizontal *= -1;
		}

		if( m_horizontal > 0 && !m_facingRight){
			m_facingRight = !m_facingRight;
			Flip();
		} else if( m_horizontal < 0 && m_facingRight){
			m_facingRight = !m_facingRight;
			Flip();
		}
	}

	void OnDrawGizmos(){
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere( new Vector2( transform.position.x + GetComponent<Renderer>().bounds.extents.x*m_horizontal, transform.position.y), 0.1f);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere( new Vector2( transform.position.x + GetComponent<Renderer>().bounds.size.x*m_horizontal, transform.position.y-1), 0.1f);
	}
}
