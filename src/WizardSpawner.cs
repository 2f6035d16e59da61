/*
 * Creates the selected wizard when the scene loads, either at a Checkpoint child object or at a
 * position saved for this scene. It also exposes itself through a static instance. Start reports
 * the level start to the Spil service and sets time to run at normal speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class WizardSpawner : WizardBehaviour
{
	public static WizardSpawner instance;
	public List<GameObject> wizardPrefabs = new List<GameObject>();
	[Range(0, 7)]public int selectedWizard;

	GameObject m_spawnedWizard;
	GameObject m_checkPointRef;

	GameObject m_checkPoint
	{
		get
		{
			// Created on first use as a child at the spawner's own position. Checkpoint triggers
			// find it by this name and move it.
			if(m_checkPointRef == null)
			{
				m_checkPointRef = new GameObject("Checkpoint");
				m_checkPointRef.transform.parent = transform;
				m_checkPointRef.transform.localPosition = Vector3.zero;
			}
			return m_checkPointRef;
		}
	}

	void Awake()
	{
		Debug.Log("Initing Wizard Spawner: " + gameObject.name);

		instance = this;

		selectedWizard = PixelData.selectedWizard;
		m_spawnedWizard = (GameObject)Instantiate(wizardPrefabs[selectedWizard], m_checkPoint.transform.position, Quaternion.identity);	

		m_spawnedWizard.name = m_spawnedWizard.name.Replace("(Clone)", string.Empty);

		// A saved X of exactly 0 counts as no saved position, so the wizard stays at the
		// checkpoint.
		if(PlayerPrefs.GetFloat(Application.loadedLevelName + "X") != 0){
			m_spawnedWizard.transform.position = new Vector3(PlayerPrefs.GetFloat(Application.loadedLevelName + "X", 0), PlayerPrefs.GetFloat(Application.loadedLevelName + "Y", 0));
		}
	}

	void Start()
	{
		SpilGames.Unity.Spil.Instance.TrackLevelStartEvent( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, false, null);
		Time.timeScale = 1.0f;
	}
}
