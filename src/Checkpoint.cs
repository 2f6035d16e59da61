using UnityEngine;

[RequireComponent(typeof(BoxCollider2D), typeof(Animator))]
[AddComponentMenu("Pixel Wizard/World/Checkpoint")]
public class Checkpoint : WizardBehaviour
{
	Animator m_animatorController;
	int m_animatorTriggerHash;
	ParticleSystem m_particleEffect;

	private bool eventSent = false ;

	void Start()
	{
		m_particleEffect = GetComponentInChildren<ParticleSystem>();
		m_animatorController = GetComponent<Animator>();
		m_animatorTriggerHash = Animator.StringToHash("Activated");
	}
	
	// triggering the resetspot for the wizard.
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.CompareTag("Player"))
		{
			// Start the latern animation
			m_animatorController.SetTrigger(m_animatorTriggerHash);
			// set the checkpoint on the wizard transform
			GameObject.Find("Checkpoint").transform.position = transform.position;

			// particleffect on in de sphere
			m_particleEffect.Play();

			// Only the first activation of each checkpoint reports to analytics; the respawn spot
			// moves every time.
			if( eventSent == false ){
				eventSent = true ;
				PixelData.WalletUpdate("N/A", "N/A");
			}
			
		}
	}
}
