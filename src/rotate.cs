/*
 * Adds angle times speed degrees per second to the object's Euler angles every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Rotate : MonoBehaviour {
	public Vector3 angle;
	public float speed;

	void Start () {
	
	}
	
	void Update () {
		this.transform.eulerAngles += angle*speed*Time.deltaTime;
	}
}
