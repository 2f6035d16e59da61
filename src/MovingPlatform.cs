/*
 * Platform that loops through its waypoints, lerping from the current point to the next over
 * timeBetweenTargets seconds. While the player is inside the trigger, the player is made a child
 * of the platform so it is carried along.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovingPlatform : WizardBehaviour {
	public List<Vector3> waypoints = new List<Vector3>();
	public int currentWaypointIndex;

	public float timeBetweenTargets = 1;
	private float time;

	void Update () {
		time += Time.deltaTime;

		// Lerp clamps time / timeBetweenTargets at 1, so once the full duration has passed the
		// position lands exactly on the next waypoint and the equality check below can succeed.
		transform.position = 
			Vector3.Lerp(waypoints[currentWaypointIndex], waypoints[(int) Mathf.Repeat(currentWaypointIndex+1, waypoints.Count)], time / timeBetweenTargets);

		if( transform.position == waypoints[ (int) Mathf.Repeat( currentWaypointIndex+1, waypoints.Count)]){
			currentWaypointIndex++;

			// With three waypoints, index 2 becomes 3 and Repeat wraps it to 0, so the path closes
			// back to the first point.
			currentWaypointIndex = (int) Mathf.Repeat( currentWaypointIndex, waypoints.Count);

			time = 0;
		}
	}

	void OnTriggerEnter2D( Collider2D other){
		if( other.CompareTag( "Player")){
			other.transform.parent = transform;
		}
	}

	void OnTriggerExit2D( Collider2D other){
		if( other.CompareTag( "Player")){
			other.transform.parent = null;
		}
	}

	void OnDrawGizmos(){
		Gizmos.color = Color.red;
		for( int i = 0; i < waypoints.Count; i++){
			Gizmos.DrawWireSphere( waypoints[i], 0.5f);

			Gizmos.DrawLine( waypoints[i], waypoints[ (int) Mathf.Repeat( i+1, waypoints.Count)]);

			Gizmos.DrawWireSphere( waypoints[i], 0.5f);
		}
	}
}
