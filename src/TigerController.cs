/*
 * Drives an enemy that walks back and forth, turning at walls and ledges. When the player is
 * within attackRange and no wall lies just ahead, it runs an Attack coroutine that stares for a
 * second and then lunges. While that coroutine holds attacking, walking, turning and flipping all
 * stop.
 */
using UnityEngine;
using System.Collections;

public class TigerController : EnemyController
{
	bool m_facingRight = true;
	float m_horizontal = 1;
	Transform m_player;
	public LayerMask groundLayers;
	public float attackRange;
	public bool attacking;
	Animator anim;
	// Use this for initialization
	void Start()
	{
		anim = GetComponent<Animator>();
	}
	
	void FixedUpdate()
	{
		
		m_player = FindTarget();
		
		if(m_player)
		{
			
			if(Vector3.Distance(transform.position, m_player.position) < attackRange && !attacking)
			{
				
				// No ground 0.6 ahead at body height leaves room to lunge; a wall there makes it
				// keep walking instead.
				if(!Physics2D.OverlapPoint(new Vector2(transform.position.x + 0.6f * m_horizontal, transform.position.y), groundLayers))
				{
					StartCoroutine("Attack");
				}else{
					if(!attacking){
						Move(m_horizontal, maxSpeed);
					}
				}
				
			}else{
				
				if(!attacking){
					Move(m_horizontal, maxSpeed);
				}
			}
		}else{
			Move(m_horizontal, maxSpeed);
		}
		
		// The Attack animator bool is true whenever no ground lies 0.6 below the centre, so it
		// follows being airborne, not the coroutine.
		anim.SetBool("Attack",!Physics2D.OverlapPoint(new Vector2(transform.position.x, transform.position.y - 0.6f), groundLayers));
		
		if(!Physics2D.OverlapPoint(new Vector2(transform.position.x + 0.6f * m_horizontal, transform.position.y), groundLayers))
		{
			
			if(!Physics2D.OverlapPoint(new Vector2(transform.position.x + 0.6f * m_horizontal, transform.position.y - 1f), groundLayers))
			{
				
				if(!attacking){
					m_horizontal *= -1;
				}
			}
		}else{
			
			if(!attacking){
				m_horizontal *= -1;
			}
		}
		
		if(m_horizontal > 0 && !m_facingRight && !attacking)
		{
			m_facingRight = !m_facingRight;
			Flip();
		}else if(m_horizontal < 0 && m_facingRight && !attacking){
			m_facingRight = !m_facingRight;
			Flip();
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(new Vector2(transform.position.x + 0.6f * m_horizontal, transform.position.y), 0.1f);
		
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(new Vector2(transform.position.x + 0.6f * m_horizontal, transform.position.y - 1f), 0.1f);
	}

	IEnumerator Attack()
	{
		attacking = true;
		anim.SetTrigger("Stare");
		yield return new WaitForSeconds(1);
		// The lunge is an impulse of 15 along the facing direction and 4 up. attacking clears one
		// second later, and the last wait only delays the end of the coroutine.
		rigidbody2D.AddForce(new Vector2(15f * m_horizontal, 4f), ForceMode2D.Impulse);
		yield return new WaitForSeconds(1);
		attacking = false;
		yield return new WaitForSeconds(1);
	}
}
