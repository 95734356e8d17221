using UnityEngine;

/// <summary>
/// On-screen stick. position (-1..1 on each axis) follows a touch dragged from where it began;
/// radius is the drag in pixels that gives a full deflection.
/// </summary>
public class JoystickControl : MonoBehaviour
{
    public Vector2 position;
    public float radius = 100f;

    private Vector2 touchOrigin;
    private bool dragging;

    public void Initialize()
    {
        Reset();
    }

    public void Reset()
    {
        position = Vector2.zero;
        dragging = false;
    }

    private void Update()
    {
        if (Input.touchCount == 0)
        {
            if (dragging)
            {
                Reset();
            }
            return;
        }

        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            touchOrigin = touch.position;
            dragging = true;
        }
        else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            Reset();
        }
        else if (dragging)
        {
            Vector2 drag = (touch.position - touchOrigin) / radius;
            position = new Vector2(Mathf.Clamp(drag.x, -1f, 1f), Mathf.Clamp(drag.y, -1f, 1f));
        }
    }
}
