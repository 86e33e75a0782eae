/*
 * Per-line flag that lets a line count toward the score only once.
 */
using UnityEngine;

public class LineScript : MonoBehaviour
{
	private bool scored = false;

	public bool getScored()
	{
		return scored;
	}

	public void setScored()
	{
		scored = true;
	}
}
