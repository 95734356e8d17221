/*
 * Mineral behaviour for a collectible item: it starts with unit scale and a random turn, and on
 * collection credits an unfinished mineral quest, grants experience with a floating label, then
 * shrinks to nothing and deactivates itself.
 */
using UnityEngine;

public class Mineral : CollectibleItem
{
    protected override void OnInstantiate()
    {
        selfTransform.rotation = Quaternion.identity;
        // Resetting rotation first keeps the random 0 to 359 degree turn from adding to any
        // earlier one.
        selfTransform.Rotate(selfTransform.up, Random.Range(0, 360));
        selfTransform.localScale = new Vector3(1, 1, 1);
    }

    protected override void OnCollect()
    {
        Quest quest = GameManager.GetQuestForType(QuestType.CollectMinerals);
        if (quest != null && !quest.IsCompleted())
        {
            quest.AddObjective(1);
        }

        GameManager.AddExperience(GameConfig.MineralExperienceReward);
        SpawnManager.SpawnFloatingText(selfTransform.position + new Vector3(0, 2, 0), new Color(0.2588f, 0.7803f, 1f), 1.5f, 1f, GameConfig.MineralExperienceReward + "xp");

        // iTween calls OnCollectAnimationCompleted on selfObject when the scale reaches zero,
        // which deactivates the mineral.
        iTween.ScaleTo(selfObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", collectAnimationTime, "oncomplete", "OnCollectAnimationCompleted", "oncompleteparams", "collected", "oncompletetarget", selfObject, "easetype", iTween.EaseType.easeOutQuad));
    }

    protected override void OnCollectAnimationCompleted(object param)
    {
        selfObject.SetActive(false);
    }
}
