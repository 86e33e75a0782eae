/*
 * Flags that the player is leaving the app, then opens a tweet composer prefilled with the score,
 * a hashtag and a link.
 */
using UnityEngine;
 
public class TwitterManager : MonoBehaviour
{
	private const string Address = "http://twitter.com/intent/tweet";
	 
	public static void Share(int score)
	{
		SecurePlayerPrefs.SetInt ("OutFromAppForActions", 1, PasswordManager.tableName);
		// Score and link are URL-escaped before being placed in the query string.
		Application.OpenURL (Address +
			"?text=I just played StickyBalls and scored " + WWW.EscapeURL(score.ToString()) + " points!" +
			"&hashtags=StickyBalls" +
			"&url=" + WWW.EscapeURL("https://links.example/srd?fp=2&ff=1&fg=2&tg=2") +
			"&amp;lang=en");
	}
}
