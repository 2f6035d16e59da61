/*
 * Builds a level as a row of prefab sections 30 units apart along x. It picks random sections with
 * no immediate repeat, ends with a fixed end section, and records each one so DestroyOldLevel can
 * remove them later.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelGenerator : MonoBehaviour
{	
	public GameObject[] levelSections;
	public GameObject endSection;
	List<GameObject> builtSections = new List<GameObject>();
	/// <summary>
	/// Starts outside the usual index range so the first pick is not rejected; it keeps its value
	/// across calls, so a new level also avoids the previous level's last section.
	/// </summary>
	int lastSectionBuilt = 999;
	public void GenerateLevels(int levelLength)
	{
		// Runs levelLength + 1 times: levelLength 3 places random sections at x 0, 30 and 60 and
		// the end section at 90.
		for (int i = 0; i < levelLength +1; i++)
		{
			if(i == levelLength)
			{
				GameObject go = Instantiate(endSection , new Vector3 ((i)*30,0,0) ,transform.rotation) as GameObject;
				builtSections.Add(go);
			}
			else
			{
				int st = Random.Range(0 , levelSections.Length);
				// Rerolls while the pick equals the previous one; the length check stops a
				// single-section array from looping forever.
				while(st == lastSectionBuilt && levelSections.Length > 1)
				{
					st = Random.Range(0 , levelSections.Length);
				}
				lastSectionBuilt = st;
			GameObject go = Instantiate(levelSections[st] , new Vector3 ((i)*30,0,0) ,transform.rotation) as GameObject;
			builtSections.Add(go);
			}
		}
	}

	public void DestroyOldLevel ()
	{
		// The list is not cleared here, so it keeps the destroyed references and new sections are
		// appended after them.
		for (int i = 0; i < builtSections.Count; i++)
		{
			Destroy(builtSections[i]);
		}
	}
}
