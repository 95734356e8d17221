using UnityEngine;

[RequireComponent(typeof(tk2dTextMesh))]
public class UIFloatingText : UIObject
{
    protected tk2dTextMesh floatingText;
    
    protected Vector3 worldFloatPosition; // oroginal world position
    protected float floatHeight; // the height the text will float
    protected float animDuration; // float duration
    protected float animTime; //keeps track of the time in the anim
    protected bool animStarted; //tells us when the float animation should play
    
    public override void Awake()
    {
        base.Awake();
        
        floatingText = gameObject.GetComponent<tk2dTextMesh>();
        animStarted = false;
    }
	
	private void Update ()
    {
        if(animStarted)
        {
            if(animTime <= animDuration)
            {
                // Normalised 0..1. With a 1 s duration, at 0.25 s the text has risen 25% of
                // floatHeight and alpha is 0.75.
                float time = animTime / animDuration;
                // update our position  
                Vector3 newPosition = WorldToCamCoordinate(worldPosition + new Vector3(0, floatHeight * time, 0));
                selfTransform.position = new Vector3(newPosition.x, newPosition.y, 0.1f);
                
                animTime += Time.deltaTime;
                floatingText.color = new Color(floatingText.color.r, floatingText.color.g, floatingText.color.b, 1 - time);
            }
            else
            {
                // Only a frame with animTime past the duration deactivates, so the last drawn
                // alpha may be above 0.
                animStarted = false;
                Deactivate(); // deactivate the panel now that we are done animating it
            }
        }
	}
    
    /// <summary>
    /// Duration must be positive; 0 makes the first frame compute 0/0.
    /// </summary>
    public void Reset(Vector3 worldPosition, Color color, float floatHeight, float duration, string text)
    {
        SetPosition(worldPosition);
        floatingText.color = color;
        floatingText.text = text;
        this.floatHeight = floatHeight;
        animDuration = duration;
        animStarted = true;
        animTime = 0;
    }
}
