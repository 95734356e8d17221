/*
 * Opens the shop dialog when the player clicks or taps this object. A hit counts when a camera ray
 * strikes an object with the same name.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ShopController : MonoBehaviour 
{
    public UIControllerNavigation uiControllerNavigation;

    // World camera
    private Camera worldCam;

	private void Awake()
	{
		worldCam = Camera.main;
	}

    private void Update()
    {
        // While the navigation reports an open dialog, clicks and taps are ignored, so the shop is
        // not opened over it.
        if (uiControllerNavigation.IsDialogOpen())
        {
            return;
        }

        // Input handling ray
        RaycastHit hit;

        // Check for click on mouse
        if (Input.GetMouseButtonDown(0) && Physics.Raycast(worldCam.ScreenPointToRay(Input.mousePosition), out hit) && hit.transform.name == name)
        {
            OpenShop();
        }

        // Check for touches
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            // Only the Began phase of the first touch counts, so a drag does not reopen the shop.
            if (touch.phase == TouchPhase.Began && Physics.Raycast(worldCam.ScreenPointToRay(touch.position), out hit) && hit.transform.name == name)
            {
                OpenShop();
            }
        }
    }

    private void OpenShop()
    {
        uiControllerNavigation.ShowShopDialog();
    }
}
