/*
 * Shows a level as a row of stars.
 */
using UnityEngine;

public class UILevelIndicator : MonoBehaviour
{
    public tk2dSprite[] spriteStars;
    private string spriteStarEmptyName = "StarEmpty";
    private string spriteStarFullName = "StarFull";
    
    public void SetLevel(int level)
    {
        for (int i = 0; i < spriteStars.Length; i++)
        {
            // Star i is full when i < level: level 2 across three stars gives full, full, empty.
            spriteStars[i].SetSprite(i < level ? spriteStarFullName : spriteStarEmptyName);
        }
    }
}
