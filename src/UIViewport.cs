using UnityEngine;

/// <summary>
/// Keeps the camera rect and orthographic size in step with two marker transforms; runs in the
/// editor too.
/// </summary>
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft, bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	// Use this for initialization
	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	/// <summary>
	/// Set the camera's rect parameter based on the screen-space value of the two transforms.
	/// </summary>

	void LateUpdate ()
	{
		// Markers are projected through sourceCamera, which falls back to Camera.main in Start.
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so the rect starts at the bottom-right marker's y. Values are
			// fractions of the screen.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// The view keeps its scale as it shrinks: fullSize 1 with a rect half the screen tall
			// gives orthographicSize 0.5.
			float y = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != y) mCam.orthographicSize = y;
		}
	}
}
