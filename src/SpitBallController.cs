/*
 * Fires a spinning enemy spit ball horizontally and grows it toward full size. It uses the same
 * hit and bounce counting as the enemy projectile: a plain ball is destroyed on any contact, a
 * bouncer on hitting the player or after exceeding its bounce limit.
 */
using UnityEngine;

public class SpitBallController : WizardBehaviour {

	public bool bouncer;
	public int bounces;
	public int bounceLimit;
	public float speed = 10f;



	void Start ()
	{
		rigidbody2D.velocity = new Vector2(speed, 0f);
		// Torque is applied once, giving an initial spin.
		rigidbody2D.AddTorque(10f);
	}
	void Update ()
	{
		// Grows x and y by 0.01 per frame while x is below 1, so a ball starting at 0.5 reaches
		// full size after about 50 frames; growth speed depends on frame rate.
		if(transform.localScale.x < 1)
		transform.localScale = new Vector3(transform.localScale.x+0.01f, transform.localScale.y+0.01f, transform.localScale.z);
	}


	void OnCollisionEnter2D (Collision2D coll)
	{
		bounces++;
		if(!bouncer)
		{
			if (coll.gameObject.CompareTag ("Player"))
				coll.gameObject.GetComponent <WizardLife> ().ApplyDamage ();

			Destroy (gameObject);
		}
		else
		{
			// A bouncer that hits the player is destroyed there, whatever its bounce count.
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
