/*
 * When collected, spawns amountOfCoins coin prefabs one unit above the hat. Each coin gets a
 * random velocity between -m_coinForce and m_coinForce on both axes, then the hat destroys itself.
 */
using UnityEngine;

public class Hat : Pickup {
	public int amountOfCoins;
	public GameObject coinPrefab;
	float m_coinForce = 5;

	public override void Collect(){
		for( int i = 0; i < amountOfCoins; i++){
			GameObject go = Instantiate( coinPrefab, this.transform.position+Vector3.up, Quaternion.identity) as GameObject;

			go.GetComponent<Rigidbody2D>().velocity = new Vector2( Random.Range( -m_coinForce, m_coinForce), Random.Range( -m_coinForce, m_coinForce));
		}

		Destroy( this.gameObject);
	}
}
