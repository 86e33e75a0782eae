/*
 * Starts the remove-ads purchase when online, flags leaving the app, then tells subscribers the
 * button was pressed.
 */
using UnityEngine;
using System;

public class RemoveAdsButtonScript : MonoBehaviour {

	public static event Action ButtonClickedEvent;
	
	public void ButtonClicked(){
		if(new InternetChecker().IsOnline()){

			SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, PasswordManager.tableName);

			// Needs a scene object tagged OpenIABManager that carries this component.
			GameObject.FindGameObjectWithTag("OpenIABManager").GetComponent<OpenIABManager>().PurchaseRemoveAdds();

			if (ButtonClickedEvent != null)
			{
				ButtonClickedEvent();
			}
		}
	}
}
