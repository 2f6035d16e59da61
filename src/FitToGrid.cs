/*
 * Snaps the object's position to the nearest multiple of 0.5 on each axis in Update, which the
 * attribute lets run in edit mode; Start turns the component off.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FitToGrid : WizardBehaviour {

	void Start ()
	{
		enabled = false;
	}
	
	void Update () {
		
		Vector3 position = transform.position;
		
		// Doubling, rounding and halving gives half-unit steps: x = 1.3 becomes 2.6, rounds to 3,
		// then 1.5.
		position.x = Mathf.Round(position.x*2)/2;
		position.y = Mathf.Round(position.y*2)/2;
		position.z = Mathf.Round(position.z*2)/2;
		
		transform.position = position;
	}
}
