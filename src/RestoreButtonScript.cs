/*
 * Starts restoring purchases when online, flags leaving the app, then announces the press through
 * ButtonClickedEvent.
 */
using UnityEngine;
using System;
using OnePF;

public class RestoreButtonScript : MonoBehaviour {


	public static event Action ButtonClickedEvent;

	public void ButtonClicked(){
		if(new InternetChecker().IsOnline()){
			SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, PasswordManager.tableName);

			// Needs a scene object tagged OpenIABManager that carries this component.
			GameObject.FindGameObjectWithTag("OpenIABManager").GetComponent<OpenIABManager>().restorePurchases();

			if (ButtonClickedEvent != null)
			{
				ButtonClickedEvent();
			}
		}
	}

}
