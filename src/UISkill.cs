/*
 * Fills a skill summary entry with the skill's level stars, activated sprite and display name.
 */
using UnityEngine;

public class UISkill : MonoBehaviour
{
    public UILevelIndicator skillLevel;
    public tk2dSprite skillSprite;
    public tk2dTextMesh skillName;
    
    public void Initialize(Skill skill)
    {
        skillLevel.SetLevel(skill.level);
        skillSprite.SetSprite(skill.activatedSpriteName);
        skillName.text = skill.displayName;
    }
}
