/*
 * Base class for the game's behaviours that caches component lookups. Each property fetches its
 * component on the first read and reuses it, and the setters replace the cached value. Its
 * visibility callbacks activate objects that carry an enemy or projectile component, and
 * deactivate projectiles once no camera renders them.
 */
using UnityEngine;

public class WizardBehaviour : MonoBehaviour
{
	private Rigidbody2D m_rigidbody2D;

	/// <summary>
	/// Hides the inherited property. Unity objects compare equal to null after destruction, so a
	/// destroyed cached component is fetched again on the next read.
	/// </summary>
	public new Rigidbody2D rigidbody2D
	{
		get
		{
			if (m_rigidbody2D == null)
			{
				m_rigidbody2D = GetComponent <Rigidbody2D> ();
			}
			return m_rigidbody2D;
		}

		set
		{
			m_rigidbody2D = value;
		}
	}

	private GameObject m_gameObject;

	/// <summary>
	/// Caches base.gameObject; a value assigned through the setter replaces it until that object is
	/// destroyed.
	/// </summary>
	public new GameObject gameObject
	{
		get
		{
			if (m_gameObject == null)
			{
				m_gameObject = base.gameObject;
			}
			return m_gameObject;
		}

		set
		{
			m_gameObject = value;
		}
	}

	private Transform m_transform;

	public new Transform transform
	{
		get
		{
			if (m_transform == null)
			{
				m_transform = GetComponent <Transform> ();
			}
			return m_transform;
		}

		set
		{
			m_transform = value;
		}
	}

	private Animator m_animator;

	public new Animator animator
	{
		get
		{
			if (m_animator == null)
			{
				m_animator = GetComponent <Animator> ();
			}
			return m_animator;
		}

		set
		{
			m_animator = value;
		}
	}

	private EnemyController m_enemyController;

	public EnemyController enemyController
	{
		get
		{
			if (m_enemyController == null)
			{
				m_enemyController = GetComponent <EnemyController> ();
			}
			return m_enemyController;
		}

		set
		{
			m_enemyController = value;
		}
	}

	private Projectile m_projectile;

	public Projectile projectileComponent
	{
		get
		{
			if (m_projectile == null)
			{
				m_projectile = GetComponent <Projectile> ();
			}
			return m_projectile;
		}

		set
		{
			m_projectile = value;
		}
	}

	void OnBecameVisible ()
	{
		// Unity objects convert to bool as "exists", so this checks whether either component is
		// present.
		if (enemyController || projectileComponent) {
			gameObject.SetActive (true);
		}
	}

	void OnBecameInvisible ()
	{
		// Only projectiles are switched off when unseen; enemies keep running.
		if (projectileComponent)
		{
			gameObject.SetActive (false);
		}
	}

}
