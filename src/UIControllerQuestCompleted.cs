/*
 * Fills the quest-completed window with stars for the number of completed quests and the rewards
 * earned, taken as the difference between GameManager's current totals and its prev values, and
 * sends those figures as analytics events.
 */
using UnityEngine;

public class UIControllerQuestCompleted : MonoBehaviour
{
    public tk2dSprite star1Sprite;
    public tk2dSprite star2Sprite;
    public tk2dSprite star3Sprite;
    public tk2dTextMesh receivedDiamondsLabel;
    public tk2dTextMesh receivedCoinsLabel;
    public tk2dTextMesh gainedExperienceLabel;

    public void UpdateUI(int questsCompleted)
    {
        // Each star is full or empty by the count, as the window is shown again after Next quest or Restart.
        star1Sprite.SetSprite(questsCompleted >= 1 ? "StarFull" : "StarEmpty");
        star2Sprite.SetSprite(questsCompleted >= 2 ? "StarFull" : "StarEmpty");
        star3Sprite.SetSprite(questsCompleted >= 3 ? "StarFull" : "StarEmpty");

        // Earnings are differences from the prev snapshots: 15 diamonds now against 12 before
        // shows 3.
        var diamonds = GameManager.diamonds - GameManager.prevDiamonds;
        var coins = GameManager.coins - GameManager.prevCoins;
        var experience = GameManager.experience - GameManager.prevExperience;
        receivedDiamondsLabel.text = diamonds.ToString();
        receivedCoinsLabel.text = coins.ToString();
        gainedExperienceLabel.text = string.Format("{0}xp", experience);

        GA.API.Design.NewEvent("Gameplay:QuestCompleted:CompletedQuests", (float)questsCompleted);
        GA.API.Design.NewEvent("Gameplay:QuestCompleted:CollectedCoins", (float)coins);
        GA.API.Design.NewEvent("Gameplay:QuestCompleted:GainedExperience", (float)experience);
    }
}
