/*
 * Places a progress bar over a world point on each call and tints its fill by the fraction passed
 * in, using four color bands.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIProgressBar))]
public class UIHealthBar : UIObject
{
    protected tk2dUIProgressBar healthBar;	
    protected tk2dClippedSprite healthBarSprite;
    
    public override void Awake()
    {
        base.Awake();
        
        // Expects the progress bar on this object and a clipped sprite among its children.
        healthBar = selfObject.GetComponent<tk2dUIProgressBar>();
        healthBarSprite = selfObject.GetComponentInChildren<tk2dClippedSprite>();
    }

	public void UpdateValue(Vector3 worldPosition, float healtPercentage)
    {
        // update our position
        Vector3 newPosition = WorldToCamCoordinate(worldPosition);
        selfTransform.position = new Vector3(newPosition.x, newPosition.y, 0.1f);
        healthBar.Value = healtPercentage;

        // Bands are 0.75 and above, 0.5 up to 0.75, 0.25 up to 0.5, and below 0.25, each inclusive
        // at its lower bound. For example, 0.6 takes the second color and exactly 0.5 also takes
        // the second.
        if(healtPercentage >= 0.75f)
        {
            healthBarSprite.color = new Color(0.678f, 1f, 0.184f);
        }
        else if(healtPercentage < 0.75f && healtPercentage >= 0.5f)
        {
            healthBarSprite.color = new Color(1, 0.843f, 0);
        }
        else if(healtPercentage < 0.5f && healtPercentage >= 0.25f)
        {
            healthBarSprite.color = new Color(1, 0.271f, 0);
        }
        else if(healtPercentage < 0.25f)
        {
            healthBarSprite.color = new Color(0.545f, 0, 0);
        }
    }
}
