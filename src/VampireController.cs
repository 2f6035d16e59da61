/*
 * Drives an enemy that starts invisible, fades in while the player is within huntingRange and
 * fades out otherwise. Once the player has come in range, or damage has set takenDamage, it keeps
 * moving and now and then turns toward the player. The sprite flips to match its direction.
 */
using UnityEngine;

[AddComponentMenu("Pixel Wizard/Enemies/Vampire Controller")]
public class VampireController : EnemyController
{
	public LayerMask groundLayers;
	public float huntingRange;
	
	public float fadeRate = 0;
	
	bool m_facingRight = true;
	float m_horizontal = 1;
	Transform m_player;
	SpriteRenderer m_sprite;
	
	// Use this for initialization
	void Start()
	{
		m_sprite = GetComponent<SpriteRenderer>();
		
		// Alpha starts at 0, so the sprite stays invisible until FadeUp runs.
		m_sprite.color = new Color(1, 1, 1, 0);
	}
	
	void FixedUpdate()
	{
		m_player = FindTarget();
		
		if(m_player)
		{
			
			if(Vector3.Distance(transform.position, m_player.position) < huntingRange)
			{
				takenDamage = true;
				FadeUp();
			}else{
				FadeDown();
			}
			
			if(takenDamage)
			{
				Move(m_horizontal, maxSpeed);
				Attack(m_player, transform, m_facingRight);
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
	}
	
	void FadeUp()
	{
		float alpha = m_sprite.color.a;
		// Alpha grows by fadeRate each step while it is at most 1. For example, with 0.05 it
		// reaches about 1 after 20 steps in range.
		if(alpha <= 1)
		{
			alpha += fadeRate;
			m_sprite.color = new Color(1,1,1,alpha);
		}
	}
	
	void FadeDown()
	{
		float alpha = m_sprite.color.a;
		
		if(alpha > 0)
		{
			alpha -= fadeRate;
			m_sprite.color = new Color(1,1,1,alpha);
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
