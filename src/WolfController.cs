/*
 * Drives an enemy that patrols between walls and ledges until the player comes within huntingRange
 * or damage sets takenDamage. From then on it runs at attackSpeed, sometimes turns toward the
 * player, and jumps over walls and gaps instead of turning back. If the player is gone,
 * takenDamage clears and it patrols again, but maxSpeed keeps the attack speed.
 */
using UnityEngine;

[AddComponentMenu("Pixel Wizard/Enemies/Wolf Controller")]
public class WolfController : EnemyController
{
	public LayerMask groundLayers;
	public float jumpForce;
	public float attackSpeed;
	public float huntingRange;
	
	bool m_facingRight = true;
	float m_horizontal = 1;
	Transform m_player;
	bool m_grounded;
	
	void FixedUpdate()
	{
		m_player = FindTarget();
		
		if(m_player)
		{
			if(Vector3.Distance(transform.position, m_player.position) < huntingRange)
			{
				takenDamage = true;
			}
		}
		
		// The wolf counts as grounded when ground lies within 0.2 of the bottom of its renderer's
		// bounds.
		m_grounded = Physics2D.OverlapCircle(new Vector2(transform.position.x, transform.position.y - GetComponent<Renderer>().bounds.extents.y), 0.2f, groundLayers);
		
		Move(m_horizontal, maxSpeed);
		
		if(!takenDamage)
		{
			// While patrolling, ground one unit ahead means a wall, and no ground 0.2 ahead and 1
			// below means a ledge. Either one turns it around.
			if(!Physics2D.OverlapPoint(new Vector2(transform.position.x + m_horizontal, transform.position.y), groundLayers))
			{
				if(!Physics2D.OverlapPoint(new Vector2(transform.position.x + 0.2f * m_horizontal, transform.position.y - 1f), groundLayers))
				{
					m_horizontal *= -1;
				}
			}else{
				
				m_horizontal *= -1;
			}
		}
		
		if(m_horizontal > 0 && !m_facingRight)
		{
			m_facingRight = !m_facingRight;
			Flip();
		}else if(m_horizontal < 0 && m_facingRight){
			m_facingRight = !m_facingRight;
			Flip();
		}
		
		if(takenDamage)
		{
			maxSpeed = attackSpeed;
			
			if(m_player){
				Attack(m_player, transform, m_facingRight);
			}else{
				takenDamage = false;
			}
			
			if(!Physics2D.OverlapPoint(new Vector2(transform.position.x + m_horizontal, transform.position.y), groundLayers))
			{
				if(!Physics2D.OverlapPoint(new Vector2(transform.position.x + m_horizontal, transform.position.y - 1f), groundLayers))
				{
					// m_grounded is cleared after the jump force is added and is measured again at
					// the start of the next step.
					if(m_grounded)
					{
						m_grounded = false;
						rigidbody2D.AddForce(new Vector2(0, jumpForce));
					}
				}
			}else{
				if(m_grounded)
				{
					m_grounded = false;
					rigidbody2D.AddForce(new Vector2(0, jumpForce));
				}
			}
		}
	}
	
	void Attack(Transform player, Transform enemy, bool facingRight)
	{
		// With integer arguments, Random.Range returns 0 to 9, so rnd >= 9 gives a 1 in 10 chance
		// per step of turning when the player is behind it.
		float rnd = Random.Range(0,10);
		
		if(m_player.position.x < enemy.position.x)
		{
			if(facingRight && rnd >= 9)
			{
				m_horizontal *= -1;
			}
		}
		
		if(m_player.position.x > enemy.position.x && !facingRight && rnd >= 9)
		{
			m_horizontal *= -1;
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(new Vector2(transform.position.x + GetComponent<Renderer>().bounds.extents.x * m_horizontal, transform.position.y), 0.1f);
		
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(new Vector2(transform.position.x + GetComponent<Renderer>().bounds.size.x * m_horizontal, transform.position.y - 1f), 0.1f);
	}
}
