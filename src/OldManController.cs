/*
 * On load, places the old man and picks his dialogue key from saved progress. He starts at
 * checkpoint 0 with key 0, and each flag in levels that equals 1 moves him further, so the last
 * set flag wins.
 */
using UnityEngine;
using System.Collections.Generic;

public class OldManController : WizardBehaviour {
	public DialougeController dialouge;
	public List<Transform> Checkpoints = new List<Transform>();

	string[] levels = {
		"UnlockedLevel_11",
		"UnlockedLevel_21",
		"UnlockedLevel_31",
		"UnlockedLevel_40",
		"BeatFinalBoss"
	};

	string[] keys = {
		"pw.OldManBegins_1",
		"pw.OldManBegins_2",
		"pw.OldManBegins_3",
		"pw.OldManBegins_4",
		"pw.OldManBegins_5"
	};

	void Awake(){
		transform.position = Checkpoints[ 0].position;
		dialouge.key = keys[ 0];

		for( int i = 0; i < levels.Length; i++){
			if( PlayerPrefs.GetInt( levels[i]) == 1){
				// If flag index 1 (UnlockedLevel_21) is the last one set, he stands at checkpoint
				// 2 and uses key index 1.
				transform.position = Checkpoints[ i+1].position;
				dialouge.key = keys[ i];

				Debug.Log( dialouge.key);
			}
		}

	}
}
