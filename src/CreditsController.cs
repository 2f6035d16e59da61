/*
 * Returns from the credits screen to the Town scene when QuitCredits is called.
 */
using UnityEngine;

public class CreditsController : MonoBehaviour {
	public void QuitCredits()
	{
		Application.LoadLevel("Town");
	}
}
