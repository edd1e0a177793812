using UnityEngine;
using System.Collections;

// Reads the tilt of the device for steering. Calibrate takes the way the device is held now as
// level.
public class Accelerometer : MonoBehaviour
{
	public static Accelerometer Instance;

	// How strongly the tilt steers. StartGame treats 10 as a temporary value and puts back
	// lastSensitivity, the player's own choice.
	public float sensitivity = 5f;
	public float lastSensitivity = 5f;

	// The device's reading taken as level.
	public Vector3 calibration = Vector3.zero;

	void Awake ()
	{
		Instance = this;
	}

	public void Calibrate ()
	{
		calibration = Input.acceleration;
	}

	// The sideways speed the tilt steers at: the device's tilt against the calibration, times
	// sensitivity; 0 while switched off (ToggleAccelerometer).
	public float Tilt ()
	{
		return enabled ? (Input.acceleration.x - calibration.x) * sensitivity : 0f;
	}
}
