/*
 * Shop entry for a chapter, filled in during Awake from GameConfig.Chapters at chapterIndex, with
 * purchase state kept through GameManager.
 */
using UnityEngine;
    
public class UIChapter : PurchasableItem {
	public int chapterIndex;
	public string spriteName;

	private string requiredChapterId;
	
	void Awake() {
		Chapter chapter = GameConfig.Chapters[chapterIndex];
		
		uniqueId = chapter.uniqueId;
		displayName = chapter.name;
		requirement = chapter.requiredStars;
		coinCost = chapter.coinCost;
		spriteName = chapter.uniqueId;
		requiredChapterId = chapter.requiredChapterId;
	}

	protected override void RegisterPurchase() {
		GameManager.PurchaseChapter(uniqueId);
		GA.API.Design.NewEvent("Purchase:Chapter:" + uniqueId);
	}
	
	public override bool IsPurchased() {
		return GameManager.IsChapterPurchased(uniqueId);	
	}
	
	public override bool IsUnlocked() {
		// A chapter without a required chapter is always unlocked; otherwise the stars earned in
		// the required chapter must reach requiredStars, and a missing key throws.
		return string.IsNullOrEmpty(requiredChapterId) ? true : GameManager.chapterStars[requiredChapterId] >= requirement;
	}
}
