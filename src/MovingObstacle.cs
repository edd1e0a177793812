using UnityEngine;
using System.Collections;

// Moves an obstacle (a vehicle coming down the road, a swimming animal) once the players come
// near: it sets off when they are activationDistance away and moves at "speed" while active.
public class MovingObstacle : MonoBehaviour
{
	public bool isActive = false;
	// Units per second (coming towards the players: negative z).
	public Vector3 speed = new Vector3 (0f, 0f, -10f);
	// How far ahead of the players it sets off.
	public float activationDistance = 60f;

	Transform mTransform;
	Obstacle obstacle;
	Vector3 startLocalPosition;
	// Set off since it was last put back at its start.
	bool started = false;

	void Awake ()
	{
		mTransform = transform;
		obstacle = GetComponentInChildren<Obstacle> (true);
		startLocalPosition = mTransform.localPosition;
	}

	void Update ()
	{
		GameManager gm = GameManager.SharedInstance ();
		if (!isActive) {
			if (!started && gm.currentGameState == GameManager.gameState.PLAYING && mTransform.position.z - gm.currentMinigameManager.players [0].mTransform.position.z <= activationDistance) {
				EnableMovement ();
			}
			return;
		}
		if (!gm.isPaused) {
			mTransform.localPosition += speed * Time.deltaTime;
		}
	}

	public void EnableMovement ()
	{
		isActive = true;
		started = true;
	}

	/// <summary>
	/// Stops the movement where it is (frozen until EnableMovement), or with reset puts the obstacle
	/// back at its start, hitting again, to set off when the players come near.
	/// </summary>
	public void DisableMovement (bool reset)
	{
		isActive = false;
		if (reset) {
			mTransform.localPosition = startLocalPosition;
			started = false;
			SetHitting (true);
		}
	}

	public Obstacle GetObstacle ()
	{
		return obstacle;
	}

	/// <summary>
	/// The obstacle has killed a player: it hits nobody else and drives on.
	/// </summary>
	public void KillObstacle ()
	{
		SetHitting (false);
	}

	void SetHitting (bool hitting)
	{
		Collider[] colliders = GetComponentsInChildren<Collider> (true);
		for (int i = 0; i < colliders.Length; i++) {
			colliders [i].enabled = hitting;
		}
	}
}
