/*
 * Shows a splash image that fades in after the first second and loads the destination scene four
 * seconds after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenHandler : WizardBehaviour {

	public Image image;
	public string destination;

	void Start ()
	{
		Screen.sleepTimeout = -1;
		Invoke ("Load", 4);
	}
	void Load()
	{
		Application.LoadLevel(destination);
	}

	void Update()
	{
		// Alpha rises 0.01 per frame and the colour is forced to white, so a fully transparent
		// image turns opaque after about 100 frames.
		if(image.color.a < 1 && Time.time >1)
			image.color = new Color(1,1,1,image.color.a+0.01f);
	}
}
