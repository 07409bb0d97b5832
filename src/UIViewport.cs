using UnityEngine;

/// <summary>
/// Attaching this script to a UICamera allows you to use one camera that has the correct clipping regardless
/// of the viewport used. The camera will automatically adjust its size and viewport rectangle.
/// The point of this script is to make it easy to have a camera that takes up the precise same number of screen
/// pixels at a given virtual size regardless of the aspect ratio. Essentially it eliminates clipping.
/// If you just want all of your widgets to take up just the right amount of space, consider using a UIStretch or a UIContrainEx script instead.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera whose viewport should be used as the basis of this one.
	/// </summary>

	public Camera sourceCamera;
	
	/// <summary>
	/// Various camera-relevant anchors. It's best to anchor your camera's viewport to these objects.
	/// </summary>

	public Transform topLeft;
	public Transform bottomRight;

	/// <summary>
	/// How tall the camera should be in the transform's scale. The width is adjusted to keep the aspect ratio constant.
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		// Without both anchors the camera keeps its last rect and size.
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so the bottom anchor gives the rect origin. On 1000x800, tl
			// (100,700) and br (500,300) give (0.1, 0.375, 0.4, 0.5).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// Size follows the height fraction, so fullSize 1 at height 0.5 gives 0.5.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
