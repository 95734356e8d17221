/*
 * Snaps this transform to an edge or to the center of the tk2d camera's visible screen extents,
 * handling each axis on its own. ArrangeUI does all the work and must be called explicitly. It
 * keeps the local z, along with whichever coordinate the other axis does not set.
 */
using UnityEngine;

public class UIArranger : MonoBehaviour {
	public VerticalUIAlignment verticalAlignment = VerticalUIAlignment.Center;
	public HorizontalUIAlignment horizontalAlignment = HorizontalUIAlignment.Center;
	
	public Vector2 pivotPoint = Vector2.zero;
	
	public float marginTop;
	public float marginBottom;
	public float marginLeft;
	public float marginRight;
	
	Transform selfTransform;
	
	public void ArrangeUI() {
		selfTransform = transform;
		
		float left = tk2dCamera.Instance.ScreenExtents.xMin;
		float bottom = tk2dCamera.Instance.ScreenExtents.yMin;
		float right = tk2dCamera.Instance.ScreenExtents.xMax;
		float top = tk2dCamera.Instance.ScreenExtents.yMax;
		
		// Top and Bottom subtract the pivot from the edge and pull inward by the margin, while
		// Center places the pivot at the origin and ignores margins. Example: top 5, pivot y 0.5
		// and marginTop 0.2 give y = 4.3.
		switch (verticalAlignment) {
		case VerticalUIAlignment.Top:
			selfTransform.localPosition = new Vector3(selfTransform.localPosition.x, top - pivotPoint.y - marginTop, selfTransform.localPosition.z);
			break;
		case VerticalUIAlignment.Center:
			selfTransform.localPosition = new Vector3(selfTransform.localPosition.x, -pivotPoint.y, selfTransform.localPosition.z);
			break;
		case VerticalUIAlignment.Bottom:
			selfTransform.localPosition = new Vector3(selfTransform.localPosition.x, bottom -pivotPoint.y + marginBottom, selfTransform.localPosition.z);
			break;
		}
		
		switch (horizontalAlignment) {
		case HorizontalUIAlignment.Left:
			selfTransform.localPosition = new Vector3(left - pivotPoint.x + marginLeft, selfTransform.localPosition.y, selfTransform.localPosition.z);
			break;
		case HorizontalUIAlignment.Center:
			selfTransform.localPosition = new Vector3(-pivotPoint.x, selfTransform.localPosition.y, selfTransform.localPosition.z);
			break;
		case HorizontalUIAlignment.Right:
			selfTransform.localPosition = new Vector3(right - pivotPoint.x -marginRight, selfTransform.localPosition.y, selfTransform.localPosition.z);
			break;
		}
	}
}
