/*
 * Hides the ad banner when this scene starts, using the tagged AdsManager if it exists.
 */
using UnityEngine;

public class MainMenuInit : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		GameObject adsManager = GameObject.FindGameObjectWithTag ("AdsManager");
		if (adsManager != null) {
			AdsManager script = adsManager.GetComponent<AdsManager> ();
			script.HideBanner ();
		}
	}
}
