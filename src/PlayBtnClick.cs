/*
 * Plays the parent's select sound and fires the parent animator's PlayBtnClicked trigger.
 */
using UnityEngine;

public class PlayBtnClick : MonoBehaviour
{
	AudioSource Select;
	
	// Use this for initialization
	void Start ()
	{
		Select = transform.parent.GetComponent<AudioSource> ();
	}
	
	public void PlayBtnClicked ()
	{
		Select.Play ();
		transform.parent.GetComponent<Animator> ().SetTrigger ("PlayBtnClicked");
	}
}
