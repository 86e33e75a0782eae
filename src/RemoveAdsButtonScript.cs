using UnityEngine;
using System;

public class RemoveAdsButtonScript : MonoBehaviour {

	public static event Action ButtonClickedEvent;
	
	public void ButtonClicked(){
		if(ReachabilityChecker.IsReachable()){

			SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, PasswordManager.tableName);

			GameObject.FindGameObjectWithTag("OpenIABManager").GetComponent<OpenIABManager>().PurchaseRemoveAdds();

			if (ButtonClickedEvent != null)
			{
				ButtonClickedEvent();
			}
		}
	}
}
