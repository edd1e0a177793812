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

	// The device's reading (given by the input each frame), the reading taken as level, and the
	// steering tilt read from them (0 while switched off).
	public Vector3 acceleration = Vector3.zero;
	public Vector3 calibration = Vector3.zero;
	public float tilt = 0f;

	void Awake ()
	{
		Instance = this;
	}

	void Update ()
	{
		tilt = (acceleration.x - calibration.x) * sensitivity;
	}

	void OnDisable ()
	{
		tilt = 0f;
	}

	public void Calibrate ()
	{
		calibration = acceleration;
		tilt = 0f;
	}
}
