using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Something on a track that kills the player who hits it. Its type picks the death the
// GameManager plays; its name goes to the analytics and to the close calls.
public class Obstacle : MonoBehaviour
{
	public enum obstacleType
	{
		REGULAR_OBSTACLE,
		DODGE_OBSTACLE,
		CROUCH_OBSTACLE,
		WALL,
		T_WALL,
		HOLE,
		FALLING,
		VEHICLE,
		VOLLEY_NET,
		HAMMOCK,
		BOMB,
		SURFACE,
		MINE,
		SHARK,
		JELLYFISH,
		OCTOPUS,
		SQUID,
		CROCODILE,
		ORCA,
		TENTACLE,
		NARVAL
	}

	public enum obstacleName
	{
		NONE,
		BARRIER,
		BENCH,
		BIN,
		CAR,
		BUS,
		SCOOTER,
		HOLE,
		SIGN,
		VOLLEY_NET,
		HAMMOCK,
		WALL,
		T_WALL,
		BUOY,
		SURFER,
		MINE,
		SHARK,
		JELLYFISH,
		OCTOPUS,
		SQUID,
		CROCODILE,
		ORCA,
		TENTACLE,
		NARVAL
	}

	public obstacleType type = obstacleType.REGULAR_OBSTACLE;
	public obstacleName obsName = obstacleName.NONE;
	public Animator anim;
	public Transform mTransform;
	// A player passing at most this far to the side counts a close call.
	public float closeCallDistance = 1.5f;

	// The state the obstacle is laid with, which Reset brings back.
	Vector3 initialLocalPosition;
	Vector3 initialLocalEulerAngles;
	Vector3 initialLocalScale;
	BoxCollider hitBox;
	// The players that have got past it.
	List<PlayerController> passedPlayers = new List<PlayerController> ();

	void Awake ()
	{
		mTransform = transform;
		hitBox = GetComponent<BoxCollider> ();
		initialLocalPosition = mTransform.localPosition;
		initialLocalEulerAngles = mTransform.localEulerAngles;
		initialLocalScale = mTransform.localScale;
	}

	/// <summary>
	/// A living player whose box meets the obstacle's is hit (unless the layers ignore each other or
	/// the player is invincible): a shield takes the hit and is used up, otherwise the player dies
	/// against it. A player getting past it close to its side counts a close call.
	/// </summary>
	void FixedUpdate ()
	{
		GameManager gm = GameManager.SharedInstance ();
		if (gm.currentGameState != GameManager.gameState.PLAYING || !hitBox || !hitBox.enabled)
			return;

		Vector3 min, max;
		Bounds (hitBox, out min, out max);
		List<PlayerController> players = gm.currentMinigameManager.players;
		for (int i = 0; i < players.Count; i++) {
			PlayerController player = players [i];
			BoxCollider body = player.GetComponent<BoxCollider> ();
			if (!player.isAlive || !body || passedPlayers.Contains (player))
				continue;
			Vector3 playerMin, playerMax;
			Bounds (body, out playerMin, out playerMax);

			if (playerMin.x < max.x && playerMax.x > min.x && playerMin.y < max.y && playerMax.y > min.y && playerMin.z < max.z && playerMax.z > min.z) {
				if (gm.Invincibility || Physics.GetIgnoreLayerCollision (player.gameObject.layer, gameObject.layer))
					continue;
				passedPlayers.Add (player);
				if (gm.IsTemporaryShieldActive) {
					gm.IsTemporaryShieldActive = false;
				}
				else if (gm.IsFullShieldActive) {
					gm.IsFullShieldActive = false;
					player.SetupShield (false);
				}
				else {
					player.currentHitSide = HitSide (min, max, playerMin, playerMax);
					gm.deathObstacle = this;
					player.Kill (type);
				}
			}
			else if (playerMin.z >= max.z) {
				passedPlayers.Add (player);
				float sideGap = Mathf.Max (min.x - playerMax.x, playerMin.x - max.x);
				if (sideGap >= 0f && sideGap <= closeCallDistance && playerMin.y < max.y) {
					gm.StartCoroutine (gm.CloseCallCount (player, this));
				}
			}
		}
	}

	// The side of the player that meets the obstacle: a side when it came in sideways (it is less
	// deep into the obstacle across than along), otherwise the front.
	PlayerController.hitSide HitSide (Vector3 min, Vector3 max, Vector3 playerMin, Vector3 playerMax)
	{
		float across = Mathf.Min (max.x - playerMin.x, playerMax.x - min.x);
		float along = Mathf.Min (max.z - playerMin.z, playerMax.z - min.z);
		if (across < along) {
			return max.x - playerMin.x < playerMax.x - min.x ? PlayerController.hitSide.LEFT : PlayerController.hitSide.RIGHT;
		}
		return PlayerController.hitSide.FRONT;
	}

	static void Bounds (BoxCollider box, out Vector3 min, out Vector3 max)
	{
		Vector3 scale = box.transform.localScale;
		Vector3 half = new Vector3 (box.size.x * scale.x, box.size.y * scale.y, box.size.z * scale.z) * 0.5f;
		Vector3 center = box.transform.position + new Vector3 (box.center.x * scale.x, box.center.y * scale.y, box.center.z * scale.z);
		min = center - half;
		max = center + half;
	}

	/// <summary>
	/// Ends the soft idle the obstacle waits in, so it shows its full attack pose (a crocodile,
	/// orca or tentacle that has caught the player).
	/// </summary>
	public void Unsoften ()
	{
		if (anim) {
			anim.SetBool ("SOFT", false);
		}
	}

	/// <summary>
	/// Puts the obstacle back as it was laid: place, angles, scale, shown, hitting (no player past it),
	/// off the tide and back in its soft idle.
	/// </summary>
	public void Reset ()
	{
		mTransform.localPosition = initialLocalPosition;
		mTransform.localEulerAngles = initialLocalEulerAngles;
		mTransform.localScale = initialLocalScale;
		passedPlayers.Clear ();
		gameObject.SetActive (true);
		if (hitBox) {
			hitBox.enabled = true;
		}
		Tide tide = GetComponent<Tide> ();
		if (tide) {
			tide.SetTideActive (false);
		}
		if (anim) {
			anim.SetBool ("SOFT", true);
			anim.Play ("IDLE");
		}
	}
}
