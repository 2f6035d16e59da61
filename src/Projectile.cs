/*
 * Drives the player's shot. OnEnable launches it horizontally in the wizard's facing direction,
 * and Update freezes and restores its velocity around pauses. A collision damages enemies, spawns
 * optional particles and deactivates the object instead of destroying it, so it can be enabled
 * again.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody2D), typeof (BoxCollider2D), typeof (Animator))]
[AddComponentMenu ("Pixel Wizard/Weapons/Projectile")]
public class Projectile : WizardBehaviour
{
	public GameObject onHitParticles;
	public float speed = 10f;
	public int damage = 1;

	/// <summary>
	/// Velocity captured at launch and restored when a pause ends.
	/// </summary>
	private Vector2 m_speed;
	private bool m_wasPaused;

	void OnCollisionEnter2D (Collision2D coll)
	{
		// Shield hits deactivate the shot without damage or particles.
		if (coll.gameObject.CompareTag ("Shield"))
		{
			gameObject.SetActive (false);
			return;
		}

		if (coll.gameObject.CompareTag ("Enemy")) {
			coll.gameObject.GetComponent <EnemyController> ().ApplyDamage (damage);
		}

		if (onHitParticles != null)
		{
			GameObject p = (GameObject) Instantiate (onHitParticles, transform.position, Quaternion.identity);
			// The particle object lives for exactly its system's duration.
			Destroy (p, p.GetComponent <ParticleSystem> ().duration);
		}

		gameObject.SetActive (false);
	}

	void Update ()
	{
		// Velocity is zeroed on every paused frame, which overrides any physics change. The flag
		// makes the restore happen once, on the first unpaused frame.
		if (PixelData.paused)
		{
			rigidbody2D.velocity = Vector2.zero;
			m_wasPaused = true;
		}
		else if (m_wasPaused)
		{
			rigidbody2D.velocity = m_speed;
			m_wasPaused = false;
		}
	}

	void OnEnable ()
	{
		// Resetting speed before applying the sign keeps repeated enables from compounding it; a
		// wizard facing left gives -10.
		speed = 10f;
		speed *= WizardController.instance.m_facingRight ? 1 : -1;
		rigidbody2D.velocity = new Vector2(speed, 0f);
		m_speed = rigidbody2D.velocity;
	}

	/// <summary>
	/// Unity overloads == for its objects, so this also returns true for a destroyed projectile.
	/// </summary>
	public static bool operator !(Projectile a)
	{
		if (a == null)
			return true;
		else
			return false;
	}
}
