/*
 * Pans, pinch-zooms and rotates an orthographic camera from touches on every frame. One finger
 * pans only after its accumulated drag passes a small threshold. Two fingers move, rotate and
 * scale the camera so that the world point under their midpoint follows them. oldTouchPositions
 * carries the previous frame's touches forward, and wasCameraMoved tells other code whether the
 * current gesture moved the camera.
 */
using UnityEngine;
using Rect = UnityEngine.Rect;

public class TouchCamera : MonoBehaviour {
	
	public static TouchCamera instance;
	
	public bool wasCameraMoved;
	
	/// <summary>
	/// A non-null slot 1 marks two-finger mode, and two null slots mean no gesture is in progress.
	/// </summary>
	Vector2?[] oldTouchPositions = {
		null,
		null
	};
	Vector2 oldTouchVector;
	float oldTouchDistance;
	Vector2 deltaMove;
	bool deltaMoveExceeded;
	
	void Awake()
	{
		instance = this;
	}
	
	void Update() {
		if( Input.touchCount == 0 ) {
			oldTouchPositions[0] = null;
			oldTouchPositions[1] = null;
			wasCameraMoved = false;
			deltaMoveExceeded = false;
			deltaMove = Vector2.zero;
		}
		else if( Input.touchCount == 1 ) {
			// Starting a touch, or dropping from two fingers to one, only resets the anchor, so
			// the camera does not jump.
			if( oldTouchPositions[0] == null || oldTouchPositions[1] != null ) {
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = null;
			}
			else if(deltaMoveExceeded)
			{
				var touchZeroPos =  Input.GetTouch(0).position;
				// The screen height spans twice orthographicSize in world units. With size 5 and a
				// height of 1000 px, a 100 px drag moves the camera 1 unit.
				transform.position += transform.TransformDirection((Vector2) (oldTouchPositions[0] - touchZeroPos) * GetComponent<Camera>().orthographicSize / GetComponent<Camera>().pixelHeight*2f);
                oldTouchPositions[0] = touchZeroPos;
				wasCameraMoved = true;
			}
			else if(!deltaMoveExceeded)
			{
				var touchZeroPos =  Input.GetTouch(0).position;
				deltaMove += (Vector2) (oldTouchPositions[0] - touchZeroPos) * GetComponent<Camera>().orthographicSize / GetComponent<Camera>().pixelHeight*2f;
				oldTouchPositions[0] = touchZeroPos;
				
				// The threshold is a squared length, which is about 0.2 world units. Once it is
				// passed, the whole stored drag is applied at once.
				if(deltaMove.sqrMagnitude > 0.040000003f)
				{
					deltaMoveExceeded = true;
					transform.position += transform.TransformDirection(deltaMove);
				}
			}
		}
		else {
			// The first frame with two fingers only records them, so the next frame has a baseline
			// to compare against.
			if( oldTouchPositions[1] == null ) {
				
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = Input.GetTouch(1).position;
				oldTouchVector = (Vector2) (oldTouchPositions[0] - oldTouchPositions[1]);
				oldTouchDistance = oldTouchVector.magnitude;
			}
			else {
				Vector2 screen = new Vector2(GetComponent<Camera>().pixelWidth, GetComponent<Camera>().pixelHeight);
				Vector2[] touchPositions = {
				Input.GetTouch(0).position,
				Input.GetTouch(1).position
				};
				Vector2 touchVector = touchPositions[0] - touchPositions[1];
				float touchDistance = touchVector.magnitude;
				
				// (p0+p1-screen)·size/height is the midpoint's offset from the screen centre in
				// world units. The camera adds the old offset, rotates and zooms, then subtracts
				// the new offset, which keeps the point under the fingers fixed. Clamp keeps the
				// Asin input within -1 to 1.
				transform.position += transform.TransformDirection((Vector2) ((oldTouchPositions[0] + oldTouchPositions[1] - screen) * GetComponent<Camera>().orthographicSize / screen.y));
				transform.localRotation *= Quaternion.Euler(new Vector3(0, 0, Mathf.Asin(Mathf.Clamp((oldTouchVector.y * touchVector.x - oldTouchVector.x * touchVector.y) / oldTouchDistance / touchDistance, -1f, 1f)) / Mathf.Deg2Rad));
				// When the fingers spread to double their distance, the orthographic size halves,
				// so the view zooms in by two times.
				GetComponent<Camera>().orthographicSize *= oldTouchDistance / touchDistance;
				transform.position -= transform.TransformDirection((touchPositions[0] + touchPositions[1] - screen) * GetComponent<Camera>().orthographicSize / screen.y);
				
				oldTouchPositions[0] = touchPositions[0];
				oldTouchPositions[1] = touchPositions[1];
				oldTouchVector = touchVector;
				oldTouchDistance = touchDistance;
				
				// This lets a lifted finger pan straight away, without passing the drag threshold
				// again.
				deltaMoveExceeded = true;
				wasCameraMoved = true;
			}
		}
	}
}
