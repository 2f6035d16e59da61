using UnityEngine;
using System.Collections.Generic;

public class GameData : MonoBehaviour 
{
	public static Dictionary<string, int> coinAmounts = new Dictionary<string, int>();

	void Start()
	{
		// The config is read one second later, and this object survives scene loads so the table
		// persists.
		Invoke("GetData", 1);
		DontDestroyOnLoad(gameObject);
	}

	public static int CoinsToDrop(string enemyName)
	{
		if(coinAmounts.ContainsKey(enemyName))
		{
			return coinAmounts[enemyName];
		}else{
			// Enemies missing from config drop 1 to 5 coins, since the int upper bound is
			// exclusive.
			return UnityEngine.Random.Range(1,6);
		}
	}

	void GetData()
	{	
		JSONObject data = new JSONObject(SpilGames.Unity.Spil.Instance.GetConfigValue("enemycoindrop"), -2, false, false);
		for(int i = 0 ; i < data.Count ; i++)
		{
			// Setting by key replaces a count already read, so a scene loaded again reads it anew.
			coinAmounts[data.keys[i]] = (int)data.GetField(data.keys[i]).n;
		}
	}
}
