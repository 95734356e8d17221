// Stand-in for the 2D Toolkit UI (tk2d): the camera, text meshes, sprites and the controls the menus
// use. A control that a person moves sends its change message to the target the scene gives it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public tk2dCameraResolutionOverride[] resolutionOverride = new tk2dCameraResolutionOverride[0];
    private float scale = 1f;

    public static tk2dCamera Instance { get { return (tk2dCamera)FindObjectOfType(typeof(tk2dCamera)); } }

    // The visible area in camera units: 100 pixels a unit, divided by the override's scale.
    public Rect ScreenExtents
    {
        get
        {
            // At 1280×720 with scale 1 this gives a 12.8 by 7.2 rect centred on 0, and a matching
            // override with scale 2 halves it.
            float w = Screen.width / 100f / scale, h = Screen.height / 100f / scale;
            return new Rect(-w / 2f, -h / 2f, w, h);
        }
    }

    public void UpdateCameraMatrix()
    {
        foreach (tk2dCameraResolutionOverride o in resolutionOverride)
        {
            if (o.width == Screen.width && o.height == Screen.height)
            {
                scale = o.scale;
                return;
            }
        }
        scale = 1f;
    }
}

public class tk2dCameraResolutionOverride
{
    public enum FitMode { Center }

    public string name;
    public int width;
    public int height;
    public float scale = 1f;
    public FitMode fitMode;

    public static tk2dCameraResolutionOverride DefaultOverride
    {
        get { return new tk2dCameraResolutionOverride { name = "Default", width = -1, height = -1 }; }
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public string spriteName = string.Empty;
    public Color color = Color.white;

    public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite { }

public class tk2dSpriteAnimator : MonoBehaviour
{
    /// <summary>
    /// This does nothing, unlike tk2d, which starts the default clip playing.
    /// </summary>
    public void Play() { }
}

public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = string.Empty;

    public event Action OnClick;

    // A click raises OnClick and sends the click message to the target; a disabled button takes none.
    public void SimulateClick()
    {
        if (!enabled) return;
        if (OnClick != null) OnClick();
        if (sendMessageTarget != null && SendMessageOnClickMethodName.Length > 0)
            sendMessageTarget.SendMessage(SendMessageOnClickMethodName, SendMessageOptions.DontRequireReceiver);
    }
}

public class tk2dUIProgressBar : MonoBehaviour
{
    public float Value;
}

public class tk2dUIScrollbar : MonoBehaviour
{
    public float Value;
    public GameObject SendMessageTarget;
    public string SendMessageOnScrollMethodName = string.Empty;

    public void Scroll(float value)
    {
        Value = Mathf.Clamp01(value);
        if (SendMessageTarget != null) SendMessageTarget.SendMessage(SendMessageOnScrollMethodName, SendMessageOptions.DontRequireReceiver);
    }
}

public class tk2dUIToggleControl : MonoBehaviour
{
    public bool IsOn;
    public GameObject sendMessageTarget;
    public string SendMessageOnToggleMethodName = string.Empty;

    public void Toggle()
    {
        IsOn = !IsOn;
        if (sendMessageTarget != null) sendMessageTarget.SendMessage(SendMessageOnToggleMethodName, SendMessageOptions.DontRequireReceiver);
    }
}

public class tk2dUIDropDownMenu : MonoBehaviour
{
    public List<string> ItemList = new List<string>();
    private int index;
    // Setting the index shows its item, as the menu does.
    public int Index { get { return index; } set { index = value; SetSelectedItem(); } }
    public string SelectedItem = string.Empty;
    public GameObject SendMessageTarget;
    public string SendMessageOnSelectedItemChangeMethodName = string.Empty;

    /// <summary>
    /// This does nothing here, whereas tk2d rebuilds the menu's items from ItemList.
    /// </summary>
    public void UpdateList() { }

    public void SetSelectedItem()
    {
        SelectedItem = Index >= 0 && Index < ItemList.Count ? ItemList[Index] : string.Empty;
    }

    public void Pick(int index)
    {
        Index = index;
        if (SendMessageTarget != null) SendMessageTarget.SendMessage(SendMessageOnSelectedItemChangeMethodName, SendMessageOptions.DontRequireReceiver);
    }
}
