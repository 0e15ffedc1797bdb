using UnityEngine;

/// <summary>
/// Moves the main camera: placed and aimed once at the start, then gliding to each position that
/// Main, Gesture or ShareEvent gives it.
/// </summary>
public class CameraControl : MonoBehaviour {

	/// <summary>
	/// Where the camera stood when gestures were switched on; the long screenshot starts and ends
	/// there.
	/// </summary>
	public static Vector3 oldPosition;
	/// <summary>
	/// False while ShareEvent takes the long screenshot.
	/// </summary>
	public static bool isEnd = false;

	private Vector3 targetPosition;
	private Vector3 velocity;
	private bool isMoving = false;
	// Short enough that the camera has arrived when ShareEvent captures, 1 to 1.4 s later.
	private float smoothTime = 0.15f;

	public void initCameraPosition(Vector3 position, Vector3 lookAt) {
		transform.position = position;
		transform.LookAt(lookAt);
		isMoving = false;
	}

	public void setCameraPosition(Vector3 position) {
		targetPosition = position;
		velocity = Vector3.zero;
		isMoving = true;
	}

	/// <summary>
	/// Widens the view so the stack up to height fits, with offset as the margin around it.
	/// </summary>
	public void lookAll(Vector3 offset, float height) {
		Camera camera = GetComponent<Camera>();
		camera.orthographicSize = Mathf.Max(camera.orthographicSize, height / 2 + offset.x);
	}

	void Update () {
		if (!isMoving) {
			return;
		}
		transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);
		// Once there, the camera stays where it is put until the next setCameraPosition.
		if (Vector3.Distance(transform.position, targetPosition) < 0.01f) {
			transform.position = targetPosition;
			isMoving = false;
		}
	}
}
