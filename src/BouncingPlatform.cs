/*
 * Makes the player jump whenever an object tagged Player starts colliding with this object's 2D
 * collider.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
[AddComponentMenu("Pixel Wizard/World/Bouncing Platform")]
public class BouncingPlatform : WizardBehaviour
{
	void OnCollisionEnter2D(Collision2D coll)
	{
		if(coll.gameObject.CompareTag("Player"))
		{
			WizardController.instance.Jump();
		}
	}
}
