/*
 * Information dialog with a title, a description and an optional currency reward, all taken from
 * the navigation arguments. Hide grants the reward and saves before closing the dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIControllerInformation : UIControllerBase
{
	public UIControllerNavigation uiControllerNavigation;
	public tk2dTextMesh labelTitle;
	public tk2dTextMesh labelDescription;
	public UIPrice rewardObject;

	/// <summary>
	/// Null when no reward was passed. That hides the price object and makes Hide grant nothing.
	/// </summary>
	private Currency reward;

	public static string TitleKey = "Title";
	public static string DescriptionKey = "Description";
	public static string RewardKey = "Reward";
	
	public override void OnNavigatedTo(Dictionary<string, object> args)
	{
		string title = string.Empty; 
		string description = string.Empty;
		Currency currency = null;
		
		if (args != null)
		{
			if (args.ContainsKey(TitleKey))
			{
				title = (string)args[TitleKey];
			}
			
			if (args.ContainsKey(DescriptionKey))
			{
				description = (string)args[DescriptionKey];
			}

			// The value under RewardKey must be a Currency, because it is cast directly.
			if (args.ContainsKey(RewardKey))
			{
				currency = (Currency)args[RewardKey];
			}
		}
		
		labelTitle.text = title;
		labelDescription.text = description;
		
		reward = currency;
		
		if (reward != null)
		{
			rewardObject.gameObject.SetActive(true);
			rewardObject.SetCurrency(currency);
		}
		else
		{
			rewardObject.gameObject.SetActive(false);
		}
	}

	public override void OnNavigatedFrom()
	{
	}

	public void Hide()
	{
		if (reward != null)
		{
			// Only coin and diamond rewards are granted, but any other type still triggers the
			// save.
			if (reward.type == CurrencyType.Coin)
			{
				GameManager.AddCoins(reward.value);
			}
			else if(reward.type == CurrencyType.Diamond)
			{
				GameManager.AddDiamonds(reward.value);
			}
			
			GameManager.Save();
		}
		
		uiControllerNavigation.CloseCurrentDialog();
	}
}
