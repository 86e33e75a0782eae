/*
 * Disables this button once the adsRemovedEvent is raised, and unsubscribes when the button is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestoreIAPButton : MonoBehaviour
{

	void OnEnable ()
	{
		OpenIABManager.adsRemovedEvent += AdsRemoved;
	}

	void OnDisable ()
	{
		OpenIABManager.adsRemovedEvent -= AdsRemoved;
	}

	void AdsRemoved ()
	{
		GetComponent<Button>().interactable = false;
	}
}
