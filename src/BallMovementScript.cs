using UnityEngine;

//The balls: alive from the start of the game until a falling line touches them.
//Sits on the same object as LineMovementScript.
public class BallMovementScript : MonoBehaviour
{
	private bool ballsAlive = true;

	// Use this for initialization
	void Start ()
	{
		//The game starts with the balls in place
		GetComponent<LineMovementScript> ().StartLineRelease ();
	}

	public bool AreBallsAlive ()
	{
		return ballsAlive;
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		//Dead balls don't end the game twice
		if (ballsAlive && other.tag == "Line") {
			ballsAlive = false;
			GetComponent<LineMovementScript> ().GameOver ();
		}
	}
}
