using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every window controller. Windows are registered once, hidden, with their home position
/// kept; showing slides a window in from home + offset and hiding slides it out there and leaves it
/// inactive.
/// </summary>
public abstract class UIControllerBase : MonoBehaviour
{
    public bool showStatusPanel;

    private Dictionary<Transform, Vector3> homePositions = new Dictionary<Transform, Vector3>();
    private float animationTime = 0.5f;

    public abstract void OnNavigatedTo(Dictionary<string, object> args);

    public abstract void OnNavigatedFrom();

    protected void RegisterWindow(Transform window)
    {
        homePositions[window] = window.localPosition;
        window.gameObject.SetActive(false);
    }

    protected void ShowWindow(Transform window)
    {
        iTween.Stop(window.gameObject);
        // The loading windows of the level scenes are shown without being registered.
        if (homePositions.ContainsKey(window))
        {
            window.localPosition = homePositions[window];
        }
        window.gameObject.SetActive(true);
    }

    protected void HideWindow(Transform window)
    {
        iTween.Stop(window.gameObject);
        window.gameObject.SetActive(false);
    }

    protected void AnimateShowWindow(Transform window, Vector3 offset)
    {
        // Stops a hide still sliding, so the window does not end inactive.
        iTween.Stop(window.gameObject);
        window.localPosition = homePositions[window] + offset;
        window.gameObject.SetActive(true);
        iTween.MoveTo(window.gameObject, iTween.Hash("position", homePositions[window], "islocal", true, "time", animationTime, "easetype", iTween.EaseType.easeOutExpo));
    }

    protected void AnimateHideWindow(Transform window, Vector3 offset)
    {
        iTween.MoveTo(window.gameObject, iTween.Hash("position", homePositions[window] + offset, "islocal", true, "time", animationTime, "easetype", iTween.EaseType.easeOutExpo,
            "oncomplete", "OnWindowHidden", "oncompleteparams", window, "oncompletetarget", gameObject));
    }

    private void OnWindowHidden(object window)
    {
        ((Transform)window).gameObject.SetActive(false);
    }
}
