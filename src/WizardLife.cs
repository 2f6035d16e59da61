/*
 * Tracks the wizard's health. Damage arrives through ApplyDamage, which ignores hits during a
 * cooldown, and Update turns zero or negative health into one Die call. Die plays effects, reports
 * the death, halves the time scale and starts Respawn. After respawnDelay, Respawn restores time,
 * moves the wizard to the Checkpoint object, refills health and saves.
 */
using UnityEngine;
using System.Collections;

public class WizardLife : WizardBehaviour {

	public int health;
	[Range (0f, 2f)]
	public float hitCooldown = 1f;
	[Range (0f, 1f)]
	public float respawnDelay = 1f;

	public bool receivedDamage;
	public bool dead;
	public GameObject particlesPrefab;
	public GameObject laugh1, laugh2, laugh3;
	public GameObject hurt;

	private WizardController m_wizardController;
	private Animator m_animatorController;
	private int m_animatorDeathHash;
	private int m_animatorHitHash;
	private float m_lastHitT;
	private int m_startHealth;
	/// <summary>
	/// Audio sources are found by scene object name, so the death and hurt sounds rely on objects
	/// named Laugh1, Laugh2, Laugh3 and Hurt.
	/// </summary>
	void Awake()
	{
		laugh1 = GameObject.Find ("Laugh1");
		laugh2 = GameObject.Find ("Laugh2");
		laugh3 = GameObject.Find ("Laugh3");
		hurt = GameObject.Find ("Hurt");
	}
	private void Start ()
	{
		// Inspector health captured before any damage, used as the respawn value.
		m_startHealth = health;

		m_wizardController = GetComponent<WizardController> ();
		m_animatorController = GetComponent<Animator> ();

		m_animatorDeathHash = Animator.StringToHash ("Death");
		m_animatorHitHash = Animator.StringToHash ("Hit");
	}

	private void Update ()
	{
		// Die sets dead, so it runs once per death until Respawn clears the flag.
		if (health <= 0 && !dead)
		{
			Die ();
		}
		else
		{

			PixelData.wizardHealth = health;
			m_animatorController.SetBool ("Death", dead);
			// With hitCooldown 1, a hit at t = 5.0 blocks further damage until Update sees a time
			// past 6.0.
			if (receivedDamage && Time.time - m_lastHitT > hitCooldown)
				receivedDamage = false;
		}
	}

	public void ApplyDamage ()
	{
		// This overload deals 1 damage and is skipped while paused; the int overload has no pause
		// check.
		if (!PixelData.paused)
			ApplyDamage (1);
	}

	public void ApplyDamage (int damage)
	{
		// Hits during the cooldown are dropped entirely, not queued.
		if (receivedDamage)
			return;

		m_lastHitT = Time.time;
		health -= damage;
		receivedDamage = true;
		GetHit ();


	}

	private void GetHit ()
	{
		m_animatorController.SetTrigger (m_animatorHitHash);
		// Knockback opposes the sign of localScale.x: scale x 1 gives -300 horizontally, plus an
		// upward force of the current vertical velocity plus 200.
		rigidbody2D.AddForce (new Vector2 (transform.localScale.x * -300f, rigidbody2D.velocity.y + 200f));

		if(!PixelData.muteAudio)
		{
		hurt.GetComponent<AudioSource> ().Play ();
		}
	}

	public void Die ()
	{
		dead = m_wizardController.dead = true;
		m_animatorController.SetTrigger (m_animatorDeathHash);
		// The int overload excludes the maximum, giving 0, 1 or 2, one per laugh sound.
		int rnd = UnityEngine.Random.Range (0, 3);
		if(!PixelData.muteAudio)
		{
		switch (rnd) {
		case 0:
			laugh1.GetComponent<AudioSource> ().Play ();
			break;
		case 1:
			laugh2.GetComponent<AudioSource> ().Play ();
			break;
		case 2:
			laugh3.GetComponent<AudioSource> ().Play ();
			break;
		}
		}


		SpilGames.Unity.Spil.Instance.TrackPlayerDiesEvent (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name);

		// WaitForSeconds runs on scaled time, so at half speed a respawnDelay of 1 lasts about 2
		// real seconds.
		Time.timeScale = 0.5f;
		GameObject p = (GameObject)Instantiate (particlesPrefab, transform.position, Quaternion.identity);
		Destroy (p, p.GetComponent<ParticleSystem> ().duration);
		StartCoroutine (Respawn ());

		if (Application.loadedLevelName.Contains ("RandomCircusLevel"))
			CircusLevelController.ChallangeFailed ();


	}

	private IEnumerator Respawn ()
	{
		yield return new WaitForSeconds (respawnDelay);
		Time.timeScale = 1f;

		m_animatorController.SetBool ("Death", false);
		// Respawn position comes from the scene object named Checkpoint.
		transform.position = GameObject.Find ("Checkpoint").transform.position;

		dead = m_wizardController.dead = false;
		// The death counter is included in the save that follows.
		PixelData.deaths++;

		health = m_startHealth;
		PixelData.Save ();
	}

}
