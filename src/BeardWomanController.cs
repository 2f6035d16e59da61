using UnityEngine;
using System.Collections;

/// <summary>
/// Patrols ledges, turns to face the player and throws three hairballs when the player comes within
/// attackRange or after being hit.
/// </summary>
public class BeardWomanController : EnemyController
{
	#region Public attributes
	/// <summary>
	/// Layers considered as ground.
	/// </summary>
	public LayerMask groundLayers;
	/// <summary>
	/// Distance at which the enemy starts attacking.
	/// </summary>
	public float attackRange;
	/// <summary>
	/// When the enemy is attacking.
	/// </summary>
	public bool attacking;
	/// <summary>
	/// Enemy projectile.
	/// </summary>
	public GameObject hairBallPrefab;
	/// <summary>
	/// Where the enemy throw the ball.
	/// </summary>
	public Transform spitPoint;
	#endregion

	#region Private attributes		
	/// <summary>
	/// Control the orientation of the enemy.
	/// </summary>
	private bool m_facingRight;
	/// <summary>
	/// Store the position of the player.
	/// </summary>
	private Transform m_player;
	/// <summary>
	/// Store the animations data.
	/// </summary>
	private Animator anim;
	/// <summary>
	/// Determines the direction of the enemy.
	/// </summary>
	private float m_horizontal = -1;
	#endregion

	#region Update events from Unity engine
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		// Assign the anim component
		anim = GetComponent<Animator>();
	}
	
	/// <summary>
	/// Called on the Physics thread before any FixedUpdate
	/// </summary>
	void FixedUpdate ()
	{
		// The target is looked up every physics step, so a target that appears later is picked up.
		m_player = FindTarget ();

		// If the enemy is in attack range
		if (m_player && Vector3.Distance (transform.position, m_player.position) < attackRange && !attacking) {
			// Mark him like if he was damaged
			takenDamage = true;
		}
		
		// If the enemy is alerted and not attacking yet
		if (takenDamage && !attacking) {
			// Attack the player
			StartCoroutine ("Attack");
		}
		
		// Check for a ledge in front of the enemy
		if ((!Physics2D.OverlapPoint (new Vector2 ((transform.position.x + 0.4f * m_horizontal), transform.position.y), groundLayers))) {
			// Turns only when there is no ground ahead at body height and also none below; a wall
			// ahead with floor beneath does not turn it.
			if (!Physics2D.OverlapPoint (new Vector2 ((transform.position.x + 0.2f * m_horizontal), transform.position.y - 1.3f), groundLayers)) {
				// Probe example: at x = 3 facing left, the probes sit at x = 2.6 and at x = 2.8,
				// 1.3 lower.
				m_horizontal *= -1;
			}
		}
		
		// Check around the enemy
		if (m_horizontal > 0 && !m_facingRight) {
			// Change the direction to look
			m_facingRight = !m_facingRight;
			// Flip the enemy
			Flip ();
		} else if (m_horizontal < 0 && m_facingRight) {
			// Change the direction to look
			m_facingRight = !m_facingRight;
			// Flip the enemy
			Flip ();
		}
		
		// Move the enemy
		Move (m_horizontal, maxSpeed);
		
		// Without a target only the patrol above runs; the facing checks below need a player
		// position.
		if (!m_player) {
			return;
		}
				
		// Check the side in which will attack (this step is before moving in case the player get behind)
		if (m_facingRight) {
			// The turn takes effect on the facing flip next step, since facing was already updated
			// above.
			if (m_player.position.x < transform.position.x) {
				m_horizontal *= -1;
			}
		}
		
		if (!m_facingRight) {
			if (m_player.position.x > transform.position.x) {
				m_horizontal *= -1;
			}
		}		
	}	
	#endregion
	
	#region Enemy attack
	/// <summary>
	/// Hairballs atack.
	/// </summary>
	IEnumerator Attack ()
	{	
		// To reverse the attack direction if the enemy is facing right
		var direction = (m_facingRight == false) ? -1 : 1;
		// Mark the enemy as attacking
		attacking = true;
		// Play attack animation
		anim.SetTrigger ("Spit");
		// Create hairball
		var hairBall1 = (GameObject)Instantiate (hairBallPrefab, spitPoint.position, transform.rotation);
		// Remember that we can change enemy trajectory
		hairBall1.GetComponent<SpitBallController> ().speed *= direction;        
		// Wait half a second
		yield return new WaitForSeconds (0.5f);
		
		
		// Play attack animation
		anim.SetTrigger ("Spit");
		// Create hairball
		var hairBall2 = (GameObject)Instantiate (hairBallPrefab, spitPoint.position, transform.rotation);
		// Remember that we can change enemy trajectory
		hairBall2.GetComponent<SpitBallController> ().speed *= direction;        
		// Wait half a second
		yield return new WaitForSeconds (0.5f);
		
		// Play attack animation
		anim.SetTrigger ("Spit");
		// Create hairball
		var hairBall3 = (GameObject)Instantiate (hairBallPrefab, spitPoint.position, transform.rotation);
		// Remember that we can change enemy trajectory		
		hairBall3.GetComponent<SpitBallController> ().speed *= direction; 		
		// Wait two seconds more to relax the attack
		yield return new WaitForSeconds (2);
		
		// Mark the enemy as not attacking any more
		attacking = false;	
	}
	#endregion
	
	#region Guizmo drawing
	/// <summary>
	/// Implementation to draw helper lines.
	/// </summary>
	void OnDrawGizmos ()
	{
		// Drawn at the same offsets as the ledge probes in FixedUpdate, so the spheres show where
		// ground is tested.
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + 0.4f * m_horizontal), transform.position.y), 0.1f);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (new Vector2 ((transform.position.x + 0.2f * m_horizontal), transform.position.y - 1.3f), 0.1f);
		Gizmos.color = Color.cyan;
		// The cyan sphere shows the distance at which the attack is triggered.
		Gizmos.DrawWireSphere (transform.position, attackRange);
	}
	#endregion
}
