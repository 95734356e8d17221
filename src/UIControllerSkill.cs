/*
 * Shows one skill's details dialog and lets the player preview its animation or buy it.
 * OnNavigatedTo picks the skill by the optional SkillIndex argument and registers this controller
 * as the skill's purchase callback. The skill can then ask it to open the purchase or shop dialog
 * and to close it again. After a purchase attempt or dialog close, the skill is re-initialized and
 * UpdateUI redraws names, bonus lists, level stars and price.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIControllerSkill : UIControllerBase, IPurchaseCallback
{
    public UIControllerNavigation uiControllerNavigation;
    public tk2dTextMesh labelSkillName;
    public tk2dTextMesh labelSkillDescription;
    public tk2dTextMesh labelSkillBonus1;
    public tk2dTextMesh labelSkillBonus2;
    public tk2dSprite spriteSkill;
    public UILevelIndicator skillLevel;
    public UIPrice skillPrice;
    public GameObject hideableObjects;
    public Skill[] skills;
    public CharacterInteractionHandler interactionHandler;
    
    /// <summary>
    /// Key looked up in the navigation args; its value must be an int index into skills.
    /// </summary>
    public static string SkillIndex = "SkillIndex";
    
    private Skill skill;
    private bool tryEnabled;
    
    public override void OnNavigatedTo(Dictionary<string, object> args)
    {
        tryEnabled = true;
        
        int skillIndex = 0;
        // Missing args or a missing key select skill 0.
        if (args != null && args.ContainsKey(SkillIndex))
        {
            skillIndex = (int)args[SkillIndex];
        }
        
        skill = skills[skillIndex];
        skill.SetPurchaseHandler(this);
        
        UpdateUI();
    }
    
    public override void OnNavigatedFrom()
    {
    }
    
    public void OnTry()
    {
        // tryEnabled blocks overlapping previews. It is cleared here and restored by
        // DelayedTryEnable after a delay a little longer than the animation: the 3 s defend waits
        // 3.5 s and the 4 s whirlwind waits 4.5 s.
        if (tryEnabled)
        {
            tryEnabled = false;
            if (skill.uniqueId == "SkillAttack")
            {
                interactionHandler.PlayAttackAnimation();
                StartCoroutine(DelayedTryEnable(1f));
            }
            else if (skill.uniqueId == "SkillReflect")
            {
                interactionHandler.PlayDefendAnimation(3f);
                StartCoroutine(DelayedTryEnable(3.5f));
            }
            else if (skill.uniqueId == "SkillLeap")
            {
                interactionHandler.PlayLeapAnimation();
                StartCoroutine(DelayedTryEnable(1.5f));
            }
            else if (skill.uniqueId == "SkillWhirlwind")
            {
                interactionHandler.PlayWhirlwindAnimation(4f);
                StartCoroutine(DelayedTryEnable(4.5f));
            }
        }
    }
    
    public void OnUpgrade()
    {
        // Purchased skills are ignored. After the attempt the skill is re-initialized so UpdateUI
        // shows any new level or purchase state.
        if (!skill.IsPurchased())
        {
            skill.TrySingleCurrencyPurchase();
            skill.Initialize();
            UpdateUI();
        }
    }

    private IEnumerator DelayedTryEnable(float delay)
    {
        yield return new WaitForSeconds(delay);
        tryEnabled = true;
    }
    
    private void UpdateUI()
    {
        labelSkillName.text = skill.displayName;
        labelSkillDescription.text = skill.description;
        labelSkillBonus1.text = string.Format("{0}: {1}", 
                                              skill.bonus1Description, 
                                              FormatSkillBonuses(GameConfig.SkillBonuses1[skill.uniqueId],
                                              skill.level,
                                              skill.bonusType1));
        labelSkillBonus2.text = string.Format("{0}: {1}", 
                                              skill.bonus2Description, 
                                              FormatSkillBonuses(GameConfig.SkillBonuses2[skill.uniqueId],
                                              skill.level,
                                              skill.bonusType2));
        spriteSkill.SetSprite(skill.activatedSpriteName);
        skillLevel.SetLevel(skill.level);
        
        // The price and hideableObjects appear only while the skill is not yet purchased.
        var hasPurchased = skill.IsPurchased();
        if (!hasPurchased)
        {
            skillPrice.SetCurrency(new Currency {value = skill.coinCost});
        }
        hideableObjects.SetActive(!hasPurchased);
    }
    
    /// <summary>
    /// Builds a slash-separated list of bonus values starting at index 1, wraps the entry whose
    /// index equals skillLevel in the two style codes, and appends a unit word. For Percentage
    /// values {0, 0.1, 0.2, 0.3} at level 2 it yields "10/^c0f0f20^cffff/30 percent."; other types
    /// print one decimal, such as "1.5".
    /// </summary>
    private string FormatSkillBonuses(float[] bonusValues, int skillLevel, SkillBonusType skillBonusType)
    {
        var sb = new StringBuilder();
        for (int i = 1; i < bonusValues.Length; i++)
        {
            sb.AppendFormat("{0}{1}{2}", i == skillLevel ? "^c0f0f" : string.Empty, 
                            skillBonusType == SkillBonusType.Percentage ? Mathf.RoundToInt(bonusValues[i] * 100f).ToString() : bonusValues[i].ToString("0.0"), 
                            i == skillLevel ? "^cffff" : string.Empty);
            if (i < bonusValues.Length - 1)
            {
                sb.Append('/');
            }
        }
        if (skillBonusType == SkillBonusType.Percentage)
        {
            sb.Append(" percent.");
        }
        else if (skillBonusType == SkillBonusType.Radius)
        {
            sb.Append(" meters.");
        }
        else if (skillBonusType == SkillBonusType.Time)
        {
            sb.Append(" seconds.");
        }
        return sb.ToString();
    }
    
    public void PurchaseDialogShowRequested(PurchasableItem purchasable)
    {
        uiControllerNavigation.ShowPurchaseDialog(purchasable);
    }
    
    public void ShopDialogShowRequested()
    {
        uiControllerNavigation.ShowShopDialog();
    }
    
    /// <summary>
    /// Re-initializing after the dialog closes picks up a purchase made inside it.
    /// </summary>
    public void PurchaseDialogCloseRequest()
    {
        uiControllerNavigation.CloseCurrentDialog();
        skill.Initialize();
        UpdateUI();
    }
}
