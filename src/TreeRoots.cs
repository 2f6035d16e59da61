using UnityEngine;

/// <summary>
/// This class controls the behaviour of the roots from the treant monsters.
/// </summary>
public class TreeRoots : MonoBehaviour
{
	#region Private attributes

	/// <summary>
	/// Avoid giving faster attack speed
	/// </summary>
	private bool attacked;

	/// <summary>
	/// The timer.
	/// </summary>
	private float timer;
	#endregion

	#region Update events from Unity engine

	// Update is called once per frame
	void Update ()
	{
		// The timer only runs while a hit is pending, so the cooldown starts at the moment of
		// contact.
		if (attacked) {
			// Increase the internal timer
			timer += Time.deltaTime;
		}
	
		// Strictly greater than one second, so the next hit lands just over a second after the
		// last; the timer then restarts from zero.
		if (timer > 1.0f) {
			// Restore the attack speed
			attacked = false;
			// Restore the internal timer
			timer = 0;
		}
	}
	#endregion
	
	#region When the player touches the root attack

	/// <summary>
	/// When someone is stayed on the trigger area.
	/// </summary>
	/// <remarks>
	/// OnTriggerStay2D is called while other collider/rigidbody is intersecting the trigger.
	/// This class refers only to the player, the root only damage when touch the player.
	/// </remarks>
	/// <param name="other">Other.</param>
	void OnTriggerStay2D (Collider2D other)
	{
		// OnTriggerStay2D fires every physics step while touching; the flag limits damage to one
		// point per cooldown.
		if (other.CompareTag ("Player") && !attacked) {
			// Attack the player
			other.GetComponent<WizardLife>().ApplyDamage(1);
			// Prevent faster attack speed
			attacked = true;
		}
	}
	#endregion
}
