/*
 * Keeps the circus challenge scene objects in static fields, which Start fills by looking up
 * objects by name; the static outcome methods can be called from anywhere after that. Both
 * outcomes stop the spike wall, move it back to its start point and show the start panel with the
 * matching result panel. Success also pays the coin reward for the tier in currentChallenge and
 * saves. Failure instead destroys the generated level.
 */
using UnityEngine;

public class CircusLevelController : MonoBehaviour
{
	public static GameObject circusUIPanel;
	public static GameObject circusFailedPanel;
	public static GameObject circusSuccessPanel;
	public static LevelGenerator levelGenerator;
	public static SpikeWall spikeWall;
	
	public static int goldReward = 500; 
	public static int silverReward = 250;
	public static int bronzeReward = 100;
	public static string currentChallenge= "null";
    
	void Start()
	{
		levelGenerator = GameObject.Find ("LevelGenerator").GetComponent<LevelGenerator>();
		circusUIPanel = GameObject.Find ("CircusStartPanel");
		circusFailedPanel = GameObject.Find ("CircusFailedPanel");
		circusSuccessPanel = GameObject.Find ("CircusSuccessPanel");
		spikeWall = GameObject.Find ("SpikesWall").GetComponent<SpikeWall>();
		
		// GameObject.Find only finds active objects, so the result panels are hidden only after
		// every lookup is done.
		circusFailedPanel.SetActive(false);
		circusSuccessPanel.SetActive(false);
	}
	public static void ChallangeFailed()
	{
		levelGenerator.DestroyOldLevel();  
		circusUIPanel.SetActive(true);
		circusFailedPanel.SetActive(true);
		spikeWall.spikeMoveSpeed = 0;
		spikeWall.gameObject.transform.position = spikeWall.startPoint.position;  
	}
	public static void challangeSuccess()
	{
		spikeWall.spikeMoveSpeed = 0;
		spikeWall.gameObject.transform.position = spikeWall.startPoint.position;  
		circusUIPanel.SetActive(true);
		circusSuccessPanel.SetActive(true);
		// Any other value, including the "null" reset string, pays no coins.
		switch(currentChallenge){
		case "gold" :
			PixelData.coins += goldReward;
			PixelData.Save();
			break;
		case "silver":
			PixelData.coins += silverReward;
			PixelData.Save();
			break;
		case "bronze":
			PixelData.coins += bronzeReward;
			PixelData.Save();
			break;
		}
		// A challenge pays once per run.
		currentChallenge = "null";
	}
}
