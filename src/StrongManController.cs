/*
 * Drives an enemy that waits until the player comes within attackRange, then charges. Within
 * jumpRange while charging, it runs a timed jump coroutine. Each physics step it probes ahead for
 * walls and ledges to turn around and flips the sprite to match its direction. During the jump it
 * pushes itself sideways toward the player. The attacking, inJump and moveStrongMan flags, set by
 * MoveTowards and the Jump coroutine, decide which of these run.
 */
using UnityEngine;
using System.Collections;

public class StrongManController : EnemyController
{
	public LayerMask groundLayers;
	public float attackRange;
	public float jumpRange;
	public bool attacking;
	public float jumpHight;
	public float jumpWidth;
	public float guideAmmount;

	bool m_facingRight = false;
	float m_horizontal = -1;
	Transform m_player;
	bool moveStrongMan;
	bool inJump;
	Animator anim;
	bool guide;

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
				MoveTowards();
				rigidbody2D.gravityScale = 1;
			}
			if(Vector3.Distance(transform.position, m_player.position) < jumpRange && attacking && !inJump)
			{
				// inJump stays set for the whole coroutine, so a second jump can't start while one
				// runs.
				StartCoroutine("Jump");
			}
		}
		if(moveStrongMan)
		{
			Move(m_horizontal, maxSpeed);
		}
		
		// Ground 0.4 ahead at body height means a wall. If that point is clear, finding no ground
		// 0.2 ahead and 1.3 below means a ledge. Either one turns it around, except mid-jump.
		if(!Physics2D.OverlapPoint(new Vector2(transform.position.x + 0.4f * m_horizontal, transform.position.y), groundLayers))
		{
			if(!Physics2D.OverlapPoint(new Vector2(transform.position.x + 0.2f * m_horizontal, transform.position.y - 1.3f), groundLayers))
			{
				if(!inJump)
				{
					m_horizontal *= -1;
				}
			}
		}else{
			
			if(!inJump)
			{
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
		
		// Without a target only the patrol above runs; the steering and facing checks below need
		// a player position.
		if(!m_player)
		{
			return;
		}
		
		if(guide)
		{
			if(m_player.position.x < transform.position.x)
			{
				rigidbody2D.AddForce(new Vector2(-guideAmmount, 0));
				
			}else if(m_player.position.x > transform.position.x){
				
				rigidbody2D.AddForce(new Vector2(guideAmmount, 0));
			}
		}
		
		
		// These checks turn it toward the player whenever the player is behind it, so the player's
		// side wins over a wall or ledge turn in the same step.
		if(m_facingRight)
		{
			if(m_player.position.x < transform.position.x)
			{
				m_horizontal *= -1;
			}
		}
		
		if(!m_facingRight)
		{
			if(m_player.position.x > transform.position.x)
			{
				m_horizontal *= -1;
			}
		}
	}
	
	void MoveTowards()
	{
		attacking = true;
		moveStrongMan = true;
		anim.SetTrigger("StartAttack");
	}

	/// <summary>
	/// Sequence: 1 s crouch, then an impulse of jumpWidth along the current direction and jumpHight
	/// up, then 2 s of guiding force toward the player, then 1 s idle. After that, attacking and
	/// inJump clear so a new charge can start.
	/// </summary>
	IEnumerator Jump()
	{
		inJump = true;
		moveStrongMan = false;
		anim.SetTrigger("PreJump");
		yield return new WaitForSeconds(1f);
		rigidbody2D.AddForce(new Vector2(jumpWidth * m_horizontal, jumpHight), ForceMode2D.Impulse);
		anim.SetTrigger("Jump");
		guide = true;
		yield return new WaitForSeconds(2);
		anim.SetTrigger("Idle");
		guide = false;
		yield return new WaitForSeconds(1);
		attacking = false;
		inJump = false;
	}
	
	/// <summary>
	/// Draws the two ground probes and both ranges in the editor.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(new Vector2(transform.position.x + 0.4f * m_horizontal, transform.position.y), 0.1f);
		
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(new Vector2(transform.position.x + 0.2f * m_horizontal, transform.position.y - 1.3f), 0.1f);


		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transform.position, attackRange);
		
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, jumpRange);
	}
}
