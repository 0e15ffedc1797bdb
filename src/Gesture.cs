using UnityEngine;

/// <summary>
/// After game over, a vertical drag moves the camera along the finished stack: dragging up goes
/// down the stack, one screen of 16.25 world units per screen height, as ShareEvent counts it.
/// </summary>
public class Gesture : MonoBehaviour {

	public const float SCREEN_HEIGHT = 16.25f;

	/// <summary>
	/// Main switches gestures on 2 s after the miss; ShareEvent turns them off while it captures.
	/// </summary>
	public static bool isEnabled = false;
	/// <summary>
	/// The base (y 0) is in view: the camera goes no further down.
	/// </summary>
	public static bool baseIsVisible = true;
	/// <summary>
	/// The top marker is in view: the camera goes no further up.
	/// </summary>
	public static bool topIsVisible = true;
	/// <summary>
	/// The transparent marker that Main puts above the last block.
	/// </summary>
	public GameObject top;

	private Vector3 targetPosition;
	private float lastY;

	void Update () {
		if (!isEnabled || top == null) {
			return;
		}
		CameraControl cameraControl = GameObject.Find("Main Camera").GetComponent<CameraControl>();
		if (Input.GetKeyDown(KeyCode.Mouse0)) {
			lastY = Input.mousePosition.y;
			targetPosition = cameraControl.transform.position;
		}
		if (!Input.GetMouseButton(0)) {
			return;
		}
		// A screen shows the 16.25 units below the camera's height.
		baseIsVisible = targetPosition.y - SCREEN_HEIGHT <= 0;
		topIsVisible = targetPosition.y >= top.transform.position.y;
		float dy = (Input.mousePosition.y - lastY) * SCREEN_HEIGHT / Screen.height;
		lastY = Input.mousePosition.y;
		if ((dy > 0 && !baseIsVisible) || (dy < 0 && !topIsVisible)) {
			targetPosition.y -= dy;
			cameraControl.setCameraPosition(targetPosition);
		}
	}
}
