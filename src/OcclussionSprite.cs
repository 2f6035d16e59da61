using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[AddComponentMenu("Pixel Wizard/World/Occlusion Sprite")]
[RequireComponent (typeof (Collider2D))]
public class OcclussionSprite : WizardBehaviour{

	SpriteRenderer m_spriteRenderer;
	/// <summary>
	/// Gets the renderer.
	/// </summary>
	/// <value>The renderer.</value>
	public SpriteRenderer spriteRenderer {
		get {
			if( !m_spriteRenderer)
				m_spriteRenderer = this.GetComponent<SpriteRenderer>();

			return m_spriteRenderer;
		} set {
			this.m_spriteRenderer = value;
		}
	}
	
	/// <summary>
	/// True if the object is occluding.
	/// </summary>
	private bool m_isOccluding;
	/// <summary>
	/// Should the transition execute in a lerping fashion?
	/// </summary>
	public bool smoothTransition = true;
	/// <summary>
	/// If smoothTransition is true this var will act as the lerping time
	/// between transition.
	/// </summary>
	public float transitionTime = 1;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake(){
		//make collider trigger
		this.GetComponent<Collider2D>().isTrigger = true;
	}

	/// <summary>
	/// Raises the trigger enter2 d event.
	/// </summary>
	/// <param name="coll">Coll.</param>
	void OnTriggerEnter2D( Collider2D coll){
		if( coll.gameObject.CompareTag( "Player")){
			Occlude( false);
		}
	}

	/// <summary>
	/// Raises the trigger exit2 d event.
	/// </summary>
	/// <param name="coll">Coll.</param>
	void OnTriggerExit2D( Collider2D coll){
		if( coll.gameObject.CompareTag( "Player")){
			Occlude( true);
		}
	}

	/// <summary>
	/// Occlude.
	/// </summary>
	void Occlude( bool status){
		if (smoothTransition) {
			if( m_isOccluding)
				StopCoroutine( "LerpOcclusion");
			// The sprite fades out while the player is inside the trigger and back in when the
			// player leaves.
			StartCoroutine( "LerpOcclusion", (status == false ) ? 0f : 1f);
		} else
			spriteRenderer.enabled = status;
	}

	IEnumerator LerpOcclusion( float target){
		m_isOccluding = true;

		// The fade starts from the current alpha, so a reversed fade continues from where it
		// stands.
		float alpha = spriteRenderer.color.a;
		Color c = spriteRenderer.color;

		// t advances by deltaTime/transitionTime. For example, a transitionTime of 1 gives a fade
		// of about one second.
		for( float t = 0.0f; t < 1.0f; t += Time.deltaTime / transitionTime) {
			c.a = Mathf.Lerp( alpha, target, t);
			spriteRenderer.color = c;
			
			yield return null;
		}

		m_isOccluding = false;
	}

}
