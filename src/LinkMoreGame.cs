/*
 * Each method opens the store page of one app through an Android market link.
 */
using UnityEngine;

public class LinkMoreGame : MonoBehaviour {

	public void Go_MT()
	{
        Application.OpenURL("market://details?id=com.TorvoVex.MemoryEnhancerBrainGym");
	}

	public void GoFD12()
	{
		Application.OpenURL ("market://details?id=com.TorvoVex.FindDifferencesDeliciousFood12");
	}

	public void GoFD13()
	{
		Application.OpenURL ("market://details?id=com.TorvoVex.FindDifferencesDeliciousFood13");
	}

	public void GoFD7()
	{
		Application.OpenURL ("market://details?id=com.TorvoVex.FindDifferencesDeliciousFood7");
	}
}
