using UnityEngine;

public class GamePlayInit : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// The ads manager may not be in this scene, so the banner is only shown when one is found.
		GameObject adsManager = GameObject.FindGameObjectWithTag ("AdsManager");
		if (adsManager != null) {
			AdsManager script = adsManager.GetComponent<AdsManager> ();
			script.ShowBanner ();
		}
	}
	
}
