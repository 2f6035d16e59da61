using UnityEngine;
using SpilGames.Unity;

/// <summary>
/// The trigger collider marks the zone where the player can open this door.
/// </summary>
[RequireComponent( typeof( Collider2D))]
public class Door : WizardBehaviour {
	public bool locked;
	public bool levelExit;
	public int levelID;
	Transform m_doorLock;

	/// <summary>
	/// Initialization of this instance.
	/// </summary>
	public void Awake(){
		// check if its locked
		if( PlayerPrefs.GetInt( "UnlockedLevel_" +levelID, 0 ) == 0){
			// A missing or zero UnlockedLevel_ key for levelID forces the door locked, overriding
			// the inspector value. An unlocked key leaves the inspector value as it is.
			this.locked = true;
		}

		m_doorLock = this.transform.FindChild("DoorLock");

		// Doors without a DoorLock child skip the lock sprite entirely.
		if( !m_doorLock)
			return;
		if( this.locked){
			m_doorLock.gameObject.SetActive( true);
		} else {
			m_doorLock.gameObject.SetActive( false);
		}

	}

	/// <summary>
	/// Sets the lock status.
	/// </summary>
	/// <param name="isLocked">If set to <c>true</c> is locked.</param>
	public void SetLock( bool isLocked){
		locked = isLocked;
	}

	/// <summary>
	/// Removes the lock sprite.
	/// </summary>
	public void RemoveLockSprite(){
		if( m_doorLock)
			m_doorLock.gameObject.SetActive( false);
	}

	/// <summary>
	/// Raises the trigger enter2 d event.
	/// Alert the player when near the door.
	/// </summary>
	/// <param name="coll">Coll.</param>
	void OnTriggerEnter2D( Collider2D coll){
		if( coll.gameObject.CompareTag( "Player")){
			// Only one door is tracked. Entering a second door replaces the first, and leaving any
			// door clears it.
			WizardController.instance.m_closestDoor = this;
		}
	}

	/// <summary>
	/// Raises the trigger exit2 d event.
	/// Alert the player that he isnt near the door anymore.
	/// </summary>
	/// <param name="coll">Coll.</param>
	void OnTriggerExit2D( Collider2D coll){
		if( coll.gameObject.CompareTag( "Player")){
			WizardController.instance.m_closestDoor = null;
		}
	}

	/// <summary>
	/// Open this door.
	/// </summary>
	public void Open(){
		if( !locked){
			// Saves before the scene changes, so the coins and deaths gathered here survive the
			// load.
			PixelData.Save();

			if (levelExit) {
				// Unlocks the scene at the next build index, which ties UnlockedLevel_ keys to
				// build order.
				PixelData.UnlockLevel (Application.loadedLevel + 1);
				Spil.Instance.TrackLevelCompleteEvent (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, 0, 0, 0, false, null);
				// Reports only the coins gained since the previous wallet update.
				PixelData.WalletUpdate ();
			}

			// Hub scenes store the player's position under keys such as "TownX" and "TownY".
			if ( Application.loadedLevelName.Contains( "LevelSelect")
				|| Application.loadedLevelName.Contains( "Town")){
				PlayerPrefs.SetFloat( Application.loadedLevelName + "X", WizardController.instance.transform.position.x);
				PlayerPrefs.SetFloat( Application.loadedLevelName + "Y", WizardController.instance.transform.position.y);
			}

			Application.LoadLevel( levelID);
		}
	}
}
