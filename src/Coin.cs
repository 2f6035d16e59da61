/*
 * Coin pickup. Its collider becomes a trigger after activationDelay seconds, or at once when the
 * delay is zero. Collecting it adds one coin to PixelData, spawns a particle effect that is
 * destroyed when its duration ends, plays the shared sound unless audio is muted, and removes the
 * coin.
 */
using UnityEngine;

public class Coin : Pickup {
	[Range(0f,1f)]
	public float activationDelay;

	public GameObject particlesPrefab;
	public GameObject coinSound;

	void Start(){
		if (activationDelay > 0) {
			Invoke ("ActivateTrigger", activationDelay);
		} else {
			ActivateTrigger ();
		}
		// The sound object is looked up by name in the scene, so this replaces any value assigned
		// in the Inspector.
		coinSound = GameObject.Find ("CoinSound");
	}

	public override void Collect(){
		PixelData.coins++;

		GameObject particles = Instantiate( particlesPrefab, this.transform.position, Quaternion.identity) as GameObject;
		Destroy( particles, particles.GetComponent<ParticleSystem>().duration);

		if (!PixelData.muteAudio) {
			coinSound.GetComponent<AudioSource> ().Play ();
		}
		Destroy( this.gameObject);
	}

	void ActivateTrigger(){
		this.GetComponent<Collider2D>().isTrigger = true;
	}
}
