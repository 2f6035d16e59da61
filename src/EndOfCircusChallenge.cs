/*
 * Reports the circus challenge as won when the player enters this trigger.
 */
using UnityEngine;

public class EndOfCircusChallenge : MonoBehaviour 
{
	void OnTriggerEnter2D(Collider2D coll)
	{
		if(coll.gameObject.tag == "Player")
		{
			CircusLevelController.challangeSuccess();
		}
	}
}
