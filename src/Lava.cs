/*
 * Hazard trigger. A Player-tagged collider has its health set straight to zero, while an
 * Enemy-tagged one takes burnDamage through its damage method.
 */
using UnityEngine;

[RequireComponent( typeof( BoxCollider2D), typeof( Animator))]
public class Lava : WizardBehaviour {
	public int burnDamage = 1000;
	void OnTriggerEnter2D( Collider2D coll){
		if( coll.gameObject.CompareTag( "Player")){
			coll.gameObject.GetComponent<WizardLife>().health = 0;
		}

		if( coll.gameObject.CompareTag( "Enemy")){
			coll.gameObject.GetComponent<EnemyController>().ApplyDamage( burnDamage);
		}
	}
}
