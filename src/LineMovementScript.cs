/*
 * Runs the falling-line gameplay. Once StartLineRelease is called, ReleaseLine spawns line prefabs
 * at the top edge every lineInterval seconds, in a pattern picked by gate. Update moves every
 * object tagged Line downward, scores a row when lines cross y 0, and destroys lines that pass the
 * bottom. A chain of timed Gate methods changes gate and starts a label colour fade at each step.
 * GameOver stops all timers and hands the score on, and half a second later EndScene reports the
 * score and loads the game-over scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineMovementScript : MonoBehaviour
{
	/// <summary>
	/// Seconds between ReleaseLine calls, and also the delay before the first call.
	/// </summary>
	public float lineInterval = 0.5f;
	/// <summary>
	/// Multiplied by winSize.y in Start, so a screen with winSize.y of 5 moves lines at 0.7 * 5 =
	/// 3.5 world units per second.
	/// </summary>
	public float lineSpeed = 0.7f;

	public GameObject line100;
	public GameObject line200;
	public GameObject line300;

	private Vector3 winSize;
	private int score;
	private int highScore;
	/// <summary>
	/// Chooses the spawn pattern in ReleaseLine: 1 to 4 map to ReleaseState1 to ReleaseState4. The
	/// Gate methods only ever set 2, 3 or 4.
	/// </summary>
	public int gate = 1;

	/// <summary>
	/// Gate2 fires at startGateTime + lineInterval and Gate3 fires startGateTime later; every later
	/// gate waits gateTime. With the defaults the gates fire at 5.5 s, 10.5 s, 25.5 s, 40.5 s and
	/// so on.
	/// </summary>
	public float startGateTime = 5;
	public float gateTime = 15;

	/// <summary>
	/// Lerp parameter for the label colours. Update only fades while it is below 1, so setting it
	/// to 0 starts a fade, which takes 0.5 s at 2 units per second.
	/// </summary>
	private float timeForColor = 1.0f;
	private Color32 oldColor = new Color32 (244, 59, 73, 0);
	private Color32 newColor = new Color32 (244, 59, 73, 153);

	private Text scoreLabel;
	private Text highScoreLabel;
	private GameObject highScoreCanvas;

	/// <summary>
	/// Alpha applied to every gate colour, read from stored prefs with 153 as the default.
	/// </summary>
	private int scoreAlpha;

	/// <summary>
	/// Set once the score passes a non-zero high score; while set, Update slides the high-score
	/// canvas downward.
	/// </summary>
	private bool moveHighScore = false;

	private bool isGameOver = false;

	void Awake ()
	{
		Application.targetFrameRate = 60;
		// Must run in Awake so newColor has its final alpha before any fade starts.
		scoreAlpha = SecurePlayerPrefs.GetInt ("ScoreAlpha", 153, PasswordManager.tableName);
		newColor = new Color32 (244, 59, 73, (byte)scoreAlpha);
		highScore = SecurePlayerPrefs.GetInt ("HighScore", 0, PasswordManager.tableName);
		scoreLabel = GameObject.FindGameObjectWithTag ("ScoreLabel").GetComponent<Text>();
		highScoreLabel = GameObject.FindGameObjectWithTag ("HighScoreTextLabel").GetComponent<Text>();
		highScoreCanvas = GameObject.FindGameObjectWithTag ("HighScoreCanvas");
	}
	
	// Use this for initialization
	void Start ()
	{
		// World position of the top-right screen corner; the code treats -winSize.x and -winSize.y
		// as the opposite edges.
		winSize = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height));
		highScoreCanvas.transform.position = new Vector3 (winSize.x, winSize.y, 10);
		lineSpeed = lineSpeed * winSize.y;
		// Keeps the tagged score canvas alive through the scene load in EndScene.
		DontDestroyOnLoad (GameObject.FindGameObjectWithTag ("ScoreCanvas"));

		//calculation for the edge line
		float ratio = 16f / 9f;
		// Scales line width to the screen aspect. A 1080x1920 screen gives 1.778 * 0.5625 = 1.0; a
		// 1080x2160 screen gives 0.889.
		float multiplier = ratio * ((float)Screen.width / Screen.height);
		Debug.Log (multiplier);
		line100.transform.localScale = new Vector3(multiplier, line100.transform.localScale.y, line100.transform.localScale.z);
		line200.transform.localScale = new Vector3(multiplier, line200.transform.localScale.y, line200.transform.localScale.z);
		line300.transform.localScale = new Vector3(multiplier, line300.transform.localScale.y, line300.transform.localScale.z);
	}
	
	// Update is called once per frame
	void Update ()
	{
		bool collidingWithPlayer = false;
		// Lines are found by tag every frame, so spawned instances need no registration.
		GameObject[] lines = GameObject.FindGameObjectsWithTag ("Line");

		if (lines.Length > 0) {
			if (!isGameOver) {
				foreach (GameObject line in lines) {
					line.transform.Translate (Vector3.down * lineSpeed * Time.deltaTime, Space.World);
					// Below the bottom edge a line is destroyed and skipped, so it is never scored
					// here.
					if (line.transform.position.y < -winSize.y) {
						if (line != null) {
							Destroy (line);
						}
						continue;
					} else if (line.transform.position.y < 0) {
						// The LineScript flag lets each line score only once. Both lines of a row
						// cross in the same frame, so the single collidingWithPlayer flag gives
						// one point per row.
						if (!line.GetComponent<LineScript> ().getScored ()) {
							line.GetComponent<LineScript> ().setScored ();
							collidingWithPlayer = true;
						}
					}
				}
			} else {
				// After game over, lines stop falling and slide sideways away from the centre at
				// ten times their speed.
				foreach (GameObject line in lines) {
					if (line.transform.position.x > 0) {
						line.transform.Translate (Vector3.right * lineSpeed * Time.deltaTime * 10, Space.World);
					} else {
						line.transform.Translate (Vector3.left * lineSpeed * Time.deltaTime * 10, Space.World);
					}
				}
			}
		}

		//lerp of label colors
		if (timeForColor < 1) {
			timeForColor += Time.deltaTime * 2;
			// Color.Lerp clamps t, so overshooting 1 on the last frame leaves the target colour.
			scoreLabel.color = Color.Lerp (oldColor, newColor, timeForColor);
			highScoreLabel.color = Color.Lerp (oldColor, newColor, timeForColor);
		}

		if (collidingWithPlayer) {
			UpdateScore ();
		}

		if (moveHighScore) {
			highScoreCanvas.transform.Translate (Vector3.down * lineSpeed * Time.deltaTime, Space.World);
			// Movement stops once the canvas is three half-heights below the origin.
			if (highScoreCanvas.transform.position.y < -(winSize.y * 3)) {
				moveHighScore = false;
			}
		}
	}

	void UpdateScore ()
	{
		// No points are added once the balls are no longer alive.
		if (GetComponent<BallMovementScript>().AreBallsAlive()) {
			score++;
			// Scores below 100 keep the existing font size, 100 to 999 use 200, and 1000 or more
			// use 150.
			if (score >= 1000) {
				scoreLabel.fontSize = 150;
			} else if (score >= 100) {
				scoreLabel.fontSize = 200;
			}
			scoreLabel.text = score.ToString ();
			// A high score of 0 never triggers the slide, so a first game does not move the
			// canvas.
			if (score > highScore && highScore > 0) {
				moveHighScore = true;
			}
		}
	}

	public void Pause ()
	{
		// Fades the score label from the current colour at zero alpha up to full colour.
		oldColor = newColor;
		oldColor.a = 0;
		scoreLabel.color = oldColor;
		timeForColor = 0.0f;
	}

	public void StartLineRelease ()
	{
		// Both Invoke calls start here, so this must be called before any lines appear or the
		// gates advance.
		InvokeRepeating ("ReleaseLine", lineInterval, lineInterval);
		Invoke ("Gate2", startGateTime + lineInterval);
		timeForColor = 0.0f;
	}

	void Gate2 ()
	{
		// Each gate fades from the previous target colour to a new one at the stored alpha.
		oldColor = newColor;
		newColor = new Color32 (0, 173, 238, (byte)scoreAlpha);
		timeForColor = 0.0f;
		gate = 2;
		Invoke ("Gate3", startGateTime);
	}

	void Gate3 ()
	{
		oldColor = newColor;
		newColor = new Color32 (0, 161, 75, (byte)scoreAlpha);
		timeForColor = 0.0f;
		gate = 3;
		Invoke ("Gate4", gateTime);
	}

	void Gate4 ()
	{
		oldColor = newColor;
		newColor = new Color32 (240, 90, 40, (byte)scoreAlpha);
		timeForColor = 0.0f;
		gate = 4;
		Invoke ("Gate5", gateTime);
	}

	void Gate5 ()
	{
		oldColor = newColor;
		newColor = new Color32 (158, 31, 99, (byte)scoreAlpha);
		timeForColor = 0.0f;
		// From this gate on only the colour changes, while gate alternates between 3 and 4.
		gate = 3;
		Invoke ("Gate6", gateTime);
	}

	void Gate6 ()
	{
		oldColor = newColor;
		newColor = new Color32 (236, 41, 123, (byte)scoreAlpha);
		timeForColor = 0.0f;
		gate = 4;
		Invoke ("Gate7", gateTime);
	}

	void Gate7 ()
	{
		oldColor = newColor;
		newColor = new Color32 (255, 221, 21, (byte)scoreAlpha);
		timeForColor = 0.0f;
		gate = 3;
		Invoke ("Gate8", gateTime);
	}

	void Gate8 ()
	{
		oldColor = newColor;
		newColor = new Color32 (138, 93, 59, (byte)scoreAlpha);
		timeForColor = 0.0f;
		gate = 4;
		// Schedules Gate7 again, so the last two gates alternate until GameOver.
		Invoke ("Gate7", gateTime);
	}

	public void GameOver ()
	{
		// Cancels ReleaseLine and any pending gate before EndScene is scheduled; calling it
		// afterwards would also cancel EndScene.
		CancelInvoke ();
		isGameOver = true;
		Invoke ("EndScene", 0.5f);
		GameObject.FindGameObjectWithTag ("GameData").GetComponent<GameDataScript> ().setScoreColor (newColor);
		GameObject.FindGameObjectWithTag ("GameData").GetComponent<GameDataScript> ().setScore (score);
		// The stored high score is overwritten only when it is beaten, and PlayerPrefs.Save writes
		// the changed prefs to disk.
		if (score > highScore) {
			SecurePlayerPrefs.SetInt ("HighScore", score, PasswordManager.tableName);
			PlayerPrefs.Save ();
		}
	}

	void EndScene ()
	{
		// Posts the score to the tagged services before leaving, because the scene load ends this
		// object.
		GameObject.FindGameObjectWithTag ("FacebookManager").GetComponent<FacebookManager>().PostHighScoreEvent(score);
		GameObject.FindGameObjectWithTag ("FacebookManager").GetComponent<FacebookManager>().PostGameCounterEvents();
		GameObject.FindGameObjectWithTag ("GooglePlayManager").GetComponent<GameServiceManager>().PostHighScore(score);
		Application.LoadLevel ("GameOverScene");
	}

	void ReleaseLine ()
	{
		switch (gate) {
		case 1:
			ReleaseState1 ();
			break;
		case 2:
			ReleaseState2 ();
			break;
		case 3:
			ReleaseState3 ();
			break;
		case 4:
			ReleaseState4 ();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Returns the half-width of the matching prefab's renderer bounds. Any size other than 1 to 3
	/// returns 0.
	/// </summary>
	float GetExtents (int size)
	{
		switch (size) {
		case 1:
			return line100.GetComponent<Renderer> ().bounds.extents.x;
		case 2:
			return line200.GetComponent<Renderer> ().bounds.extents.x;
		case 3:
			return line300.GetComponent<Renderer> ().bounds.extents.x;
		default:
			return 0;
		}
	}

	void ReleaseState1 ()
	{
		// Integer Random.Range excludes its maximum, so size is 2 or 3 and position is 1, 2 or 3.
		int size = Random.Range (2, 4);
		int position = Random.Range (1, 4);
		Vector3 firstPos = Vector3.zero;
		Vector3 secondPos = Vector3.zero;
		
		switch (position) {
		case 1:
			firstPos = new Vector3 (-winSize.x + GetExtents (size), winSize.y, 0);
			secondPos = new Vector3 (winSize.x - GetExtents (size), winSize.y, 0);
			break;
		case 2:
			firstPos = new Vector3 (-(winSize.x / 2), winSize.y, 0);
			secondPos = new Vector3 ((winSize.x / 2), winSize.y, 0);
			break;
		case 3:
			// The centre case offsets each line by 0.05 toward the middle, so the two lines
			// overlap the centre by 0.05 each.
			firstPos = new Vector3 (-GetExtents (size) + 0.05f, winSize.y, 0);
			secondPos = new Vector3 (GetExtents (size) - 0.05f, winSize.y, 0);
			break;
		default:
			break;
		}
		// A zero y means the default case left the position unset, so no line is created.
		if (firstPos.y != 0) {
			CreateLine (firstPos, size);
		}
		if (secondPos.y != 0) {
			CreateLine (secondPos, size);
		}
	}

	void ReleaseState2 ()
	{
		Vector3 firstPos = Vector3.zero;
		Vector3 secondPos = Vector3.zero;
		int size = Random.Range (1, 4);
		// Each pair uses sizes size and 3 - size, which sum to 3. Size 1 pairs with 2, 2 with 1,
		// and 3 with 0, and size 0 spawns nothing.
		int position = Random.Range (1, 6);

		switch (position) {
		case 1:
			firstPos = new Vector3 (-winSize.x + GetExtents (size), winSize.y, 0);
			secondPos = new Vector3 (winSize.x - GetExtents (3 - size), winSize.y, 0);
			break;
		case 2:
			firstPos = new Vector3 (-(winSize.x * 0.75f), winSize.y, 0);
			secondPos = new Vector3 ((winSize.x * 0.75f), winSize.y, 0);
			break;
		case 3:
			firstPos = new Vector3 (-(winSize.x / 2), winSize.y, 0);
			secondPos = new Vector3 ((winSize.x / 2), winSize.y, 0);
			break;
		case 4:
			firstPos = new Vector3 (-(winSize.x * 0.25f), winSize.y, 0);
			secondPos = new Vector3 ((winSize.x * 0.25f), winSize.y, 0);
			break;
		case 5:
			firstPos = new Vector3 (-GetExtents (size) + 0.05f, winSize.y, 0);
			secondPos = new Vector3 (GetExtents (3 - size) - 0.05f, winSize.y, 0);
			break;
		default:
			break;
		}
		if (firstPos.y != 0) {
			CreateLine (firstPos, size);
		}
		if (secondPos.y != 0) {
			CreateLine (secondPos, 3 - size);
		}
	}

	void ReleaseState3 ()
	{
		// Edge lines use firstSize and centre lines use 3 - firstSize. For example, 1 gives
		// line100s at the edges and line200s at the centre, while 0 gives only centre line300s.
		int firstSize = Random.Range (0, 4);
		CreateLine (new Vector3 (-winSize.x + GetExtents (firstSize), winSize.y, 0), firstSize);
		CreateLine (new Vector3 (winSize.x - GetExtents (firstSize), winSize.y, 0), firstSize);
		CreateLine (new Vector3 (GetExtents (3 - firstSize) - 0.05f, winSize.y, 0), 3 - firstSize);
		CreateLine (new Vector3 (-GetExtents (3 - firstSize) + 0.05f, winSize.y, 0), 3 - firstSize);
	}

	void ReleaseState4 ()
	{
		Vector3 firstPos = Vector3.zero;
		Vector3 secondPos = Vector3.zero;
		int firstSize = Random.Range (0, 4);

		// The left and right positions are drawn independently, so the gap can sit anywhere
		// between them.
		int position = Random.Range (1, 6);
		switch (position) {
		case 1:
			firstPos = new Vector3 (-winSize.x + GetExtents (firstSize), winSize.y, 0);
			break;
		case 2:
			firstPos = new Vector3 (-(winSize.x * 0.75f), winSize.y, 0);
			break;
		case 3:
			firstPos = new Vector3 (-(winSize.x / 2), winSize.y, 0);
			break;
		case 4:
			firstPos = new Vector3 (-(winSize.x * 0.25f), winSize.y, 0);
			break;
		case 5:
			firstPos = new Vector3 (-GetExtents (firstSize) + 0.05f, winSize.y, 0);
			break;
		default:
			break;
		}
		position = Random.Range (1, 6);
		switch (position) {
		case 1:
			secondPos = new Vector3 (winSize.x - GetExtents (3 - firstSize), winSize.y, 0);
			break;
		case 2:
			secondPos = new Vector3 ((winSize.x * 0.75f), winSize.y, 0);
			break;
		case 3:
			secondPos = new Vector3 ((winSize.x / 2), winSize.y, 0);
			break;
		case 4:
			secondPos = new Vector3 ((winSize.x * 0.25f), winSize.y, 0);
			break;
		case 5:
			secondPos = new Vector3 (GetExtents (3 - firstSize) - 0.05f, winSize.y, 0);
			break;
		default:
			break;
		}
		if (firstPos.y != 0) {
			CreateLine (firstPos, firstSize);
		}
		if (secondPos.y != 0) {
			CreateLine (secondPos, 3 - firstSize);
		}
	}

	/// <summary>
	/// Only sizes 1 to 3 instantiate a prefab; 0 and other values are ignored.
	/// </summary>
	void CreateLine (Vector3 position, int size)
	{
		switch (size) {
		case 1:
			Instantiate (line100, position, Quaternion.identity);
			break;
		case 2:
			Instantiate (line200, position, Quaternion.identity);
			break;
		case 3:
			Instantiate (line300, position, Quaternion.identity);
			break;
		default:
			break;
		}
	}
}
