/*
 * When online, flags leaving the app and opens the developer's store page.
 */
using UnityEngine;
	
public class MoreGameButtonScript : MonoBehaviour {
	
	public void ButtonClicked(){

		if(new InternetChecker().IsOnline()){

			SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, PasswordManager.tableName); 
			Application.OpenURL("http://play.google.com/store/apps/dev?id=0000000000000000000");
		}
	}
}
