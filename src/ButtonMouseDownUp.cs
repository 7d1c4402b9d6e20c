/*
 * Four public button handlers for press, release, disable and enable; each only writes the same
 * debug log message.
 */
using UnityEngine;

public class ButtonMouseDownUp : MonoBehaviour {

	public void OnButtonMouseDown () {
		Debug.Log ("NEED TO DO");
	}
	public void OnButtonMouseUp () {
		Debug.Log ("NEED TO DO");
	}

	public void DisableButton () {
		Debug.Log ("NEED TO DO");
	}

	public void EnableButton () {
		Debug.Log ("NEED TO DO");
	}
}
