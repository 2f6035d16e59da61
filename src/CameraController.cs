/*
 * Eases the camera toward a target plus an offset on each physics step, and does nothing while the
 * wizard is dead. A timer grows each step and scales the interpolation fraction, so the follow
 * speeds up the longer the camera trails its target. SetTarget and ResetTarget set the timer back
 * to zero. Quitting the application saves the game data.
 */
using UnityEngine;

public class CameraController : WizardBehaviour
{
	public Transform target;
	public Vector3 offset = new Vector3(0,1.25f, 0);
	public float lerpTime = 1;
	
	float m_lerpTimer;
	Camera m_camera;
	
	public Camera cameraController
	{
		get
		{
			// Unity's bool test also treats a destroyed camera as missing, so a new one is looked
			// up on the same object.
			if(!m_camera)
			{
				m_camera = GetComponent<Camera>();
			}
			return m_camera;
		}
		set
		{
			m_camera = value;
		}
	}
	
	void Awake()
	{
		Debug.Log("Initing cameraController: " + gameObject.name);
	}
	
	void Start()
	{
		if(!target)
		{
			target = WizardController.instance.transform;
		}
	}
	
	void FixedUpdate()
	{
		if(WizardController.instance.dead)
		{
			return;
		}
		m_lerpTimer += Time.deltaTime;
		
		if(m_lerpTimer > 0)
		{
			if(transform.position != (target.position + offset))
			{
				// Assigning a Vector2 result drops z to 0. Example: with a timer of 0.5, lerpTime
				// 1 and deltaTime 0.02, the fraction is 0.5 × 0.05 = 0.025.
				transform.position = Vector2.Lerp(transform.position, target.position + offset, ( m_lerpTimer / lerpTime ) * (Time.deltaTime * 2.5f));
			}else{
				// Once the camera sits exactly on the target point, the timer restarts at zero, so
				// the next follow starts slowly.
				m_lerpTimer = 0;
			}
		}
		
	}
	
	public void SetTarget(Transform t)
	{
		target = t;
		m_lerpTimer = 0;
	}
	
	public void ResetTarget()
	{
		target = WizardController.instance.transform;
		m_lerpTimer = 0;
	}
	
	void OnApplicationQuit()
	{
		PixelData.Save();
	}
	
	void RoundPosition()
	{
		Vector3 position = transform.position;
		position.x = Mathf.Round(position.x * 100f) / 100f;
		position.y = Mathf.Round(position.y * 100f) / 100f;
		position.z = Mathf.Round(position.z * 100f) / 100f;
		transform.position = position;
	}
}
