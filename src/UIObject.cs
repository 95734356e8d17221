/*
 * Base for screen-space UI that follows world points. Awake caches its own object and transform,
 * the main camera, and the camera tagged UICamera, which subclasses rely on after calling
 * base.Awake.
 */
using UnityEngine;

public class UIObject : MonoBehaviour
{
    protected GameObject selfObject;
    protected Transform selfTransform;
    
    protected Camera worldCamera;
    protected Camera uiCamera;
    
    protected Vector3 worldPosition;
    
    public virtual void Awake()
    {
        selfObject = gameObject;
        selfTransform = transform;

        worldCamera = Camera.main;
        uiCamera = GameObject.FindGameObjectWithTag("UICamera").camera;
    }
    
    public void SetPosition(Vector3 worldPosition)
    {
        this.worldPosition = worldPosition;
        selfTransform.position = WorldToCamCoordinate(worldPosition);
    }
    
    public void Deactivate()
    {
        selfObject.SetActive(false);
    }
    
    /// <summary>
    /// Projects through the world camera to screen pixels, then back into the UI camera's world
    /// space, with z fixed at -0.01.
    /// </summary>
    protected Vector3 WorldToCamCoordinate(Vector3 worldPosition)
    {
        Vector3 localPos = worldCamera.WorldToScreenPoint(worldPosition);
        Vector3 newPosition = uiCamera.ScreenToWorldPoint(localPos);

        return new Vector3(newPosition.x, newPosition.y, -0.01f);
    }
}
