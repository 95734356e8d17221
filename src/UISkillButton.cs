/*
 * Shows a skill's icon and, while the skill is on cooldown, a countdown overlay refreshed every
 * frame. SetSkill must run before the first Update, which reads skill without a check.
 */
using UnityEngine;

public class UISkillButton : MonoBehaviour
{
    public tk2dSprite sprite;
    public tk2dTextMesh cooldown;

    private Skill skill;
    private GameObject cooldownObject;
    
    private void Awake()
    {
        cooldownObject = cooldown.gameObject;
        cooldownObject.SetActive(false);
    }

	private void Update ()
    {
        if (skill.IsOnCooldown())
        {
            // The overlay is switched on or off only when its state changes, not every frame.
            if (!cooldownObject.activeSelf)
            {
                cooldownObject.SetActive(true);
            }
            
            cooldown.text = skill.GetCooldownInSeconds().ToString();
        }
        else if (cooldownObject.activeSelf)
        {
            cooldownObject.SetActive(false);
        }
	}
    
    public void SetSkill(Skill skill)
    {
        this.skill = skill;
        sprite.SetSprite(skill.spriteName);
        // Initial text is the whole-second part plus one: a 5.5 s cooldown shows 6.
        cooldown.text = ((int)skill.cooldownDuration + 1).ToString();
    }
    
    public bool IsSkillActive()
    {
        return skill.IsActive();
    }

    public bool IsSkillOnCooldown()
    {
        return skill.IsOnCooldown();
    }
}
