/*
 * Moves an enemy shot along the x axis and decides on each collision whether it damages the
 * player, keeps bouncing or is destroyed.
 */
using UnityEngine;

public class EnemyProjectile : WizardBehaviour {

	public bool bouncer;
	public int bounces;
	public int bounceLimit;
	public float speed = 10f;



	void Start ()
	{
		rigidbody2D.velocity = new Vector2(speed, 0f);
	}



	void OnCollisionEnter2D (Collision2D coll)
	{
		// The counter rises on every collision, so from zero with bounceLimit 2 a bouncer survives
		// two bounces and is destroyed on the third.
		bounces++;
		if(!bouncer)
		{
			// A non-bouncer is destroyed on its first contact of any kind, damaging the player
			// only if that is what it hit.
			if (coll.gameObject.CompareTag ("Player"))
				coll.gameObject.GetComponent <WizardLife> ().ApplyDamage ();

			Destroy (gameObject);
		}
		else
		{
			if (coll.gameObject.CompareTag ("Player"))
			{
				coll.gameObject.GetComponent <WizardLife> ().ApplyDamage ();
				Destroy (gameObject);
			}
			if(bounces > bounceLimit)
			{
				Destroy (gameObject);
			}
		}
	}
}
