/*
 * Crystal behaviour for a destroyable item: its health grows with the game level, and when it is
 * destroyed it credits an unfinished crystal quest, grants experience with a floating label, then
 * shrinks to nothing and deactivates itself.
 */
using UnityEngine;

public class Crystal : DestroyableItem
{
    protected override void OnInstantiate()
    {
        selfTransform.localScale = new Vector3(1, 1, 1);
        // Health rises linearly with level, so level 0 gets exactly the base value and each level
        // adds one increment.
        maxHitPoints = GameConfig.CrystalHealthBase + GameManager.level * GameConfig.CrystalHealthIncrement;
    }

    protected override void OnDestroyed()
    {
        Quest quest = GameManager.GetQuestForType(QuestType.DestroyCrystals);
        if (quest != null && !quest.IsCompleted())
        {
            quest.AddObjective(1);
        }

        GameManager.AddExperience(GameConfig.CrystalExperienceReward);
        SpawnManager.SpawnFloatingText(selfTransform.position + new Vector3(0, 2, 0), new Color(0.2588f, 0.7803f, 1f), 1.5f, 1f, GameConfig.CrystalExperienceReward + "xp");

        // iTween calls OnDestroyAnimationCompleted on selfObject once the scale reaches zero,
        // which deactivates the crystal rather than destroying it.
        iTween.ScaleTo(selfObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", destroyAnimationTime, "oncomplete", "OnDestroyAnimationCompleted", "oncompleteparams", "destroyed", "oncompletetarget", selfObject, "easetype", iTween.EaseType.easeOutQuad));
    }

    protected override void OnDestroyAnimationCompleted(object param)
    {
        selfObject.SetActive(false);
    }
}
