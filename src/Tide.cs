using UnityEngine;
using System.Collections;

// Lets an object float with the tide of the sea: while active (and while the AmbientManager runs
// the tide) its height follows the changes of AmbientManager.tidePos. Also receives
// "SetTideActive" sent to its object.
public class Tide : MonoBehaviour
{
	public bool isActive = false;

	// The tide height already followed.
	float lastTidePos = 0f;

	void Update ()
	{
		float tidePos = AmbientManager.Instance.tidePos;
		// Moves the height by the change of the tide, so other moves of the object are kept.
		if (isActive && AmbientManager.Instance.isTideActive) {
			transform.localPosition += Vector3.up * (tidePos - lastTidePos);
		}
		lastTidePos = tidePos;
	}

	public void SetTideActive (bool active)
	{
		isActive = active;
		// The object floats from where it is now.
		lastTidePos = AmbientManager.Instance.tidePos;
	}
}
