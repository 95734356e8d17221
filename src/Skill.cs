/*
 * Represents an upgradable skill that is also a purchasable item. Initialize loads its level from
 * GameManager and derives its coin cost and two bonuses from GameConfig at that level. At run
 * time, status cycles from Ready to Active to Cooldown and back to Ready: Activate refills both
 * timers and marks the skill Active, and Unity's per-frame Update counts down skillTime and then
 * cooldownTime by Time.deltaTime. Buying raises the saved level by one through
 * GameManager.SetSkillLevel, but this object's level field is only refreshed by Initialize.
 */
using UnityEngine;

public class Skill : PurchasableItem
{
    //Fields
    public SkillStatus status;
    public string spriteName;
    public string activatedSpriteName;
    public string description;
    public Color activatedColor;
    public float skillDuration;
    public float cooldownDuration;
    public int level;

    public float bonus1;
    public string bonus1Description;
    public SkillBonusType bonusType1;

    public float bonus2;
    public string bonus2Description;
    public SkillBonusType bonusType2;

    private float skillTime;
    private float cooldownTime;

    //Methods
    public void Initialize()
    {
        //Set properties
        this.requirement = 0;
        // Both tables are indexed by this level, so it must be between 0 and 5. At level 5,
        // coinCost becomes 0.
        this.level = GameManager.skillLevels[this.uniqueId];
        this.coinCost = GameConfig.SkillCosts[this.level];

        //Set bonuses
        this.bonus1 = GameConfig.SkillBonuses1[this.uniqueId][this.level];
        this.bonus2 = GameConfig.SkillBonuses2[this.uniqueId][this.level];
    }

    public void Reset()
    {
        // Reset and Activate fill the timers in the same way and differ only in the status they
        // set.
        this.skillTime = this.skillDuration;
        this.cooldownTime = this.cooldownDuration;
        this.status = SkillStatus.Ready;
    }

    public bool IsLeveled()
    {
        return (this.level > 0);
    }

    public bool IsReady()
    {
        return (this.status == SkillStatus.Ready);
    }

    public bool IsActive()
    {
        return (this.status == SkillStatus.Active);
    }

    public bool IsOnCooldown()
    {
        return (this.status == SkillStatus.Cooldown);
    }

    public float GetTimePercentage()
    {
        // Gives the remaining fraction of the active phase, which falls from 1 toward 0 while the
        // skill is Active.
        return (this.skillTime / this.skillDuration);
    }

    public float GetCooldownPercentage()
    {
        // Gives the elapsed fraction of the cooldown. For example, a 10-second cooldown with 4
        // seconds left gives 0.6.
        return (1.0f - this.cooldownTime / this.cooldownDuration);
    }

    public int GetCooldownInSeconds()
    {
        // Truncates the remaining time and adds one. For example, 3.2 seconds shows as 4, and 0.5
        // seconds shows as 1.
        return (int)(this.cooldownTime) + 1;
    }

    public void Activate()
    {
        this.skillTime = this.skillDuration;
        this.cooldownTime = this.cooldownDuration;
        this.status = SkillStatus.Active;
    }

    public void Update()
    {
        // A phase ends on the first frame its timer is at or below zero. The timer can overshoot
        // slightly below zero first, and the status switch happens on the frame after the last
        // subtraction.
        if (IsActive())
        {
            if (this.skillTime > 0f)
            {
                this.skillTime -= Time.deltaTime;
            }
            else if (this.skillTime <= 0f)
            {
                this.status = SkillStatus.Cooldown;
            }
        }
        else if (IsOnCooldown())
        {
            if (this.cooldownTime > 0f)
            {
                this.cooldownTime -= Time.deltaTime;
            }
            else if (this.cooldownTime <= 0f)
            {
                this.status = SkillStatus.Ready;
            }
        }
    }

    //Returns true if the item is already purchased
    public override bool IsPurchased()
    {
        // True once the level reaches MaxSkillLevel, which is 5.
        return (this.level >= GameConfig.MaxSkillLevel);
    }

    //Returns true if the item's requirement is met
    public override bool IsUnlocked()
    {
        return (GameManager.level >= this.requirement);
    }

    //Register the skill as purchased
    protected override void RegisterPurchase()
    {
        //Increase the level of the skill
        GameManager.SetSkillLevel(uniqueId, this.level + 1);

        //Log purchase event
        GA.API.Design.NewEvent("Purchase:Skill:" + uniqueId + (this.level + 1));
    }
}
