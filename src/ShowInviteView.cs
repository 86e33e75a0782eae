/*
 * Provides a static invite-share entry point whose body is empty.
 */
using UnityEngine;

public class ShowInviteView : MonoBehaviour {
	public static void ShowInviteShareView(string myMessage, string myUrl)
	{
	}
}
