// Stand-in for the Google Play games service: the posted high score is printed instead of being sent.
using Stubs;
using UnityEngine;

public class GameServiceManager : MonoBehaviour
{
	public void PostHighScore(int score)
	{
		Engine.Print("GooglePlay", "PostHighScore " + score);
	}
}
