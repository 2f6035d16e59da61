using UnityEngine;

public class UnlockCircus : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // Unlocks level 50 as soon as this object's scene starts.
        PlayerPrefs.SetInt("UnlockedLevel_50", 1);
	}

}
