/*
 * Keeps the camera following the current player every frame and can briefly shake it. Update calls
 * FollowTarget, which reads the game status from the GameController instance fetched in Start.
 * During preparation the camera is pinned at x zero; in play it eases toward the player, lifted by
 * the y offset, while keeping its own z. The player transform is cached the first time the
 * controller reports one. The shake coroutine writes position and rotation in the same frames as
 * the follow step.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour {

	public static CameraController Instance;

	private GameController gameController;

	private Transform targetPlayer;

	[SerializeField]
	private float cameraYAxisOffset = 0.75f;


	private const float cameraFollowSpeed = 5.0f;
	private float timeWithBadAngle;

	private const float cameraShakeTime = 0.5f;

	private void Awake ()
	{
		Instance = this;
	}

	private void Start ()
	{
		gameController = GameController.Instance;
	}


	private void Update ()
	{
		FollowTarget ();
	}

	/// <summary>
	/// Moves around the target player
	/// </summary>
	private void FollowTarget ()
	{
		if (gameController.CurrentGameStatus == GameStatus.NotInGame)
			return;

		if (gameController.CurrentGameStatus == GameStatus.Preparation) {
			transform.position = new Vector3 (0, cameraYAxisOffset, transform.position.z);
			return;
		}


		// We have not found targetPlayer yet.
		if (targetPlayer == null) {
			// We cannot find it either. Abandon.
			if (!TryToFindPlayer ())
				return;
		}

		Vector3 playerPosition = targetPlayer.position;
		playerPosition.z = transform.position.z;
		playerPosition.y += cameraYAxisOffset;
		// The blend factor is speed times frame time; at 60 fps that is 5 × 0.0167 ≈ 0.083, so
		// each frame closes about 8% of the remaining gap.
		transform.position = Vector3.Lerp (transform.position, playerPosition, cameraFollowSpeed * Time.deltaTime);

	}

	/// <summary>
	/// Try to find player and get reference to him and his transform.
	/// </summary>
	private bool TryToFindPlayer ()
	{
		if (gameController.CurrentPlayer != null)		
			targetPlayer = gameController.CurrentPlayer.transform;
		
		// Stays false until the controller has a current player, so FollowTarget skips that frame
		// and tries again on the next one.
		return targetPlayer != null;
	}



	/// <summary>
	/// Shake the camera.
	/// </summary>
	public void ShakeCamera ()
	{
		StartCoroutine (ShakeCameraCoroutine ());
	}

	private IEnumerator ShakeCameraCoroutine ()
	{
		float shakeTimer = 0;
		// Each frame's offset is applied to this starting pose rather than added to the last one,
		// so the jitter does not drift.
		Vector3 startPos = transform.position;
		Vector3 startEulerPos = transform.eulerAngles;
		while (shakeTimer < cameraShakeTime) {
			yield return null;
			shakeTimer += Time.deltaTime;
			shakeTimer = Mathf.Clamp (shakeTimer, 0, cameraShakeTime);


			// Strength falls linearly from 1 to 0 over the 0.5 s shake; at 0.25 s it is 0.5, which
			// keeps the offsets within ±0.25.
			float shakePower = 1 - shakeTimer / cameraShakeTime;

			Vector3 pos = startPos;
			pos.x += Random.Range (-0.5f, 0.5f) * shakePower;
			pos.y += Random.Range (-0.5f, 0.5f) * shakePower;

			Vector3 rotEuler = startEulerPos;
			rotEuler.z += Random.Range (-0.5f, 0.5f) * shakePower;

			transform.position = pos;
			transform.eulerAngles = rotEuler;
		}
	}
}
