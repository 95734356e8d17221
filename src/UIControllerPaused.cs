/*
 * Fills the pause screen's three quest rows from GameManager's primary and two secondary quests,
 * giving each row its status text and a full or empty star.
 */
using UnityEngine;

public class UIControllerPaused : MonoBehaviour
{
    public tk2dTextMesh questTextPrimary;
    public tk2dTextMesh questTextSecondary1;
    public tk2dTextMesh questTextSecondary2;
    public tk2dSprite questSpritePrimary;
    public tk2dSprite questSpriteSecondary1;
    public tk2dSprite questSpriteSecondary2;

    /// <summary>
    /// Quest values are read only when this is called, so the rows show progress as of the last
    /// call.
    /// </summary>
    public void UpdateUI()
    {
        questTextPrimary.text = GameManager.primaryQuest.GetStatus();
        questSpritePrimary.SetSprite(GameManager.primaryQuest.IsCompleted() ? "StarFull" : "StarEmpty");

        questTextSecondary1.text = GameManager.secondaryQuest1.GetStatus();
        questSpriteSecondary1.SetSprite(GameManager.secondaryQuest1.IsCompleted() ? "StarFull" : "StarEmpty");

        questTextSecondary2.text = GameManager.secondaryQuest2.GetStatus();
        questSpriteSecondary2.SetSprite(GameManager.secondaryQuest2.IsCompleted() ? "StarFull" : "StarEmpty");
    }
}
