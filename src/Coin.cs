/*
 * A collectible coin that bounces when placed. On pickup it advances any unfinished collect-coins
 * quest by one and adds coins through GameManager, passing the current level. It then rises by
 * collectHeight and hides itself once that move ends.
 */
using System;
using UnityEngine;

public class Coin : CollectibleItem {

    public float collectHeight = 2.0f;

    protected override void OnInstantiate()
    {
        // PunchPosition jolts the coin upward by collectHeight and settles it back over 2.5
        // seconds.
        iTween.PunchPosition(selfObject, iTween.Hash(
				"amount", new Vector3(0.0f, collectHeight, 0.0f),
                "time", 2.5f,
				"easetype", iTween.EaseType.easeOutQuad));
    }

    protected override void OnCollect()
    {
        // update collect coins quests
        Quest quest = GameManager.GetQuestForType(QuestType.CollectCoins);
        if (quest != null && !quest.IsCompleted())
        {
            quest.AddObjective(1);
        }

        // The amount passed is the player's level, so the value of a coin grows as the level
        // rises.
        GameManager.AddCoins(GameManager.level);

        // play collect animation
        iTween.MoveTo(selfObject, iTween.Hash(
            "position", selfTransform.position + new Vector3(0, collectHeight, 0),
            "time", collectAnimationTime,
            "oncomplete", "OnCollectAnimationCompleted",
            "oncompleteparams", "collected",
            "oncompletetarget", selfObject,
            "easetype", iTween.EaseType.easeOutQuad
        ));
    }

    protected override void OnCollectAnimationCompleted(System.Object param)
    {
        // Hiding rather than destroying leaves the object in place, so Reset can place and
        // reactivate it again.
        selfObject.SetActive(false);
    }
}
