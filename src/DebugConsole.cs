/*
 * Collects log lines in a static string shared by all callers and copies it each frame into a UI
 * text whose object survives scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugConsole : MonoBehaviour
{
	public Text debugText;
	public static string debugContent;


	public static void Log(string data)
	{
		// Each entry ends with a newline, so successive calls appear on separate lines.
		debugContent += data + "\n";
	}

	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	void Update ()
	{
		debugText.text = debugContent;
	}
}
