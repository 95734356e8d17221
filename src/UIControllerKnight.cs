/*
 * Knight screen that shows ads while open. On entry it initializes each skill and binds it to the
 * UI slot with the same index. The skill buttons navigate by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIControllerKnight : UIControllerBase
{
	public UIControllerNavigation uiControllerNavigation;
	public UISkill[] uiSkills;
	public Skill[] skills;
	
	public override void OnNavigatedTo(Dictionary<string, object> args)
	{	
		AdvertisementHandler.ShowAds();
		
		// Loops over uiSkills, so skills needs at least as many entries.
		for (int i = 0; i < uiSkills.Length; i++)
		{
			Skill currentSkill = skills[i];
			
			currentSkill.Initialize();
			uiSkills[i].Initialize(currentSkill);
		}
	}

	public override void OnNavigatedFrom()
	{
		AdvertisementHandler.HideAds();
	}
	
	
		
	/// <summary>
	/// Each handler passes its fixed index, 0 to 3, to GoToSkill.
	/// </summary>
	public void OnSkillAttackSelected()
	{
		NavigateToSkill(0);
	}
	
	public void OnSkillReflectSelected()
	{
		NavigateToSkill(1);
	}
	
	public void OnSkillLeapSelected()
	{
		NavigateToSkill(2);
	}
	
	public void OnSkillWhirlwindSelected()
	{
		NavigateToSkill(3);
	}
	
	private void NavigateToSkill(int skillIndex)
	{
		uiControllerNavigation.GoToSkill(skillIndex);
	}
}
