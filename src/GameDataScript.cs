using UnityEngine;

//Keeps the last game's score and colour for the game over screen.
//Lives on the object tagged GameData.
public class GameDataScript : MonoBehaviour
{
	private int score = 0;
	private Color32 scoreColor = new Color32 (244, 59, 73, 153);

	public int getScore ()
	{
		return score;
	}

	public void setScore (int newScore)
	{
		score = newScore;
	}

	public void setScoreColor (Color32 newColor)
	{
		scoreColor = newColor;
	}
}
