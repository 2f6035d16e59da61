/*
 * Base pickup. When a Player-tagged collider enters its trigger it calls Collect, which subclasses
 * override.
 */
using UnityEngine;

[RequireComponent( typeof( Animator), typeof( Collider2D))]
public class Pickup : WizardBehaviour {
	public virtual void Collect(){
	}

	void OnTriggerEnter2D( Collider2D coll){
		if( coll.gameObject.CompareTag( "Player")){
			Collect();
		}
	}
}
