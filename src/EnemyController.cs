/*
 * Base class for enemies: it sets Rigidbody2D velocity, jumps, flips the sprite, takes damage and
 * hurts the player while they touch. Most actions return early while the game is paused. When
 * health reaches zero, it unlocks the door of a boss, spawns particles and scattered coins, then
 * destroys itself.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Rigidbody2D), typeof(Animator))]
public class EnemyController : WizardBehaviour
{
	public int health;
	public float maxSpeed;
	public bool takenDamage;
	public bool particlesOnHit;
	public GameObject particlesOnHitPrefab;
	public bool particlesOnDeath;
	public bool boss;
	public Door door; 				// für die lock des tors falls der boss besiegt wird.
	public GameObject particlesPrefab;
	public GameObject coinPrefab;
	public GameObject hurtSound;
	public int coinsToDrop;
	public bool justHit;
	
	float m_coinForce = 5;

	void Awake()
	{
		// A single shared hurt sound, found by object name when the enemy wakes.
		hurtSound = GameObject.Find( "EnemyHurt");
	}
	
	public void Jump(float force)
	{
        if (PixelData.paused == true)
        {
            return;
        }
		// Zeroing vertical velocity first makes each jump reach the same height whether the body
		// was rising or falling.
		rigidbody2D.velocity = new Vector2( rigidbody2D.velocity.x, 0 );
		rigidbody2D.AddForce( new Vector2(0, force) );
	}

	public void Flip()
	{
		Vector3 scale = transform.localScale;
		scale.x *= -1;
		transform.localScale = scale;
	}

    public void Move(float horizontal, float speed)
    {
        if (PixelData.paused == true)
        {
            return;
        }
		rigidbody2D.velocity = new Vector2(horizontal * speed, rigidbody2D.velocity.y);
	}
	
	public void Move(Vector2 direction, float speed)
	{
		if (PixelData.paused == true)
		{
			return;
		}
		rigidbody2D.velocity = new Vector2(direction.x * speed, direction.y * speed);
	}
	
	public void Move(Vector2 direction, Vector2 speed)
	{
		if (PixelData.paused == true)
		{
			// Unlike the other overloads, this one still writes the velocity while paused, setting
			// it to zero so the body stops.
			direction = Vector2.zero;
		}
		rigidbody2D.velocity = new Vector2(direction.x * speed.x, direction.y * speed.y);
	}
	
    public void ApplyDamage(int damage)
    {
        if (PixelData.paused == true)
        {
            return;
        }
		health -= damage;
		takenDamage = true;
		justHit = true;

		if(!PixelData.muteAudio)
		{
			hurtSound.GetComponent<AudioSource>().Play();
		}

		if(particlesOnHit)
		{
			InstanceParticles(particlesOnHitPrefab);
		}
		
		// Zero or below counts as death, so damage larger than the remaining health still triggers
		// the death drops.
		if(health <= 0)
		{
			if (boss)
			{
				door.locked = false;
				door.RemoveLockSprite();
			}

			if(particlesOnDeath)
			{
				InstanceParticles(particlesPrefab);
			}

			// The coin count is looked up by this object's name, with a fallback of 1 to 5 coins.
			// Each coin gets a random velocity between -5 and 5 on each axis.
			for(int i = 0 ; i < GameData.CoinsToDrop(gameObject.name) ; i++)
			{
				GameObject coin = (GameObject)Instantiate(coinPrefab, transform.position + Vector3.up, Quaternion.identity);
				coin.GetComponent<Rigidbody2D>().velocity = new Vector2(UnityEngine.Random.Range(-m_coinForce, m_coinForce), UnityEngine.Random.Range(-m_coinForce, m_coinForce));
			}

			Destroy(gameObject);
		}
	}

	public void InstanceParticles(GameObject particlePrefab)
	{
		GameObject p = (GameObject)Instantiate(particlePrefab, transform.position, Quaternion.identity);
		// Each particle object is destroyed once its system's duration has passed.
		Destroy(p, p.GetComponent<ParticleSystem>().duration);
	}

	void OnTriggerStay2D(Collider2D coll)
	{
		if(coll.gameObject.CompareTag("Player"))
		{
			// This runs on every physics step the player stays inside the trigger, not only on
			// entry.
			coll.gameObject.GetComponent<WizardLife>().ApplyDamage();
		}
	}

	public  Transform FindTarget()
	{
		return WizardController.instance.transform;
	}

	/// <summary>
	/// This operator returns true for a missing or destroyed instance, the usual meaning of !.
	/// </summary>
	public static bool operator !(EnemyController a)
	{
		if(a == null)
		{
			return true;
		}else{
			return false;
		}
	}
}
