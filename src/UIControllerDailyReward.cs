/*
 * Shows a five-slot daily reward dialog for the last five days of the reward period and pays the
 * current day's reward when the player collects. OnNavigatedTo reads an optional date and day
 * count from the navigation arguments, keeps them in fields, and fills each slot's name, amount,
 * icon and collected marker. OnCollect later reads those same fields, so it relies on
 * OnNavigatedTo having run first. The last day of the period pays diamonds and every other day
 * pays coins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class UIControllerDailyReward : UIControllerBase
{
    public UIControllerNavigation uiControllerNavigation;

    public tk2dTextMesh day1Name;
    public tk2dTextMesh day1Reward;
    public tk2dSprite day1RewardSprite;
    public tk2dSprite day1CollectedSprite;

    public tk2dTextMesh day2Name;
    public tk2dTextMesh day2Reward;
    public tk2dSprite day2RewardSprite;
    public tk2dSprite day2CollectedSprite;

    public tk2dTextMesh day3Name;
    public tk2dTextMesh day3Reward;
    public tk2dSprite day3RewardSprite;
    public tk2dSprite day3CollectedSprite;

    public tk2dTextMesh day4Name;
    public tk2dTextMesh day4Reward;
    public tk2dSprite day4RewardSprite;
    public tk2dSprite day4CollectedSprite;

    public tk2dTextMesh day5Name;
    public tk2dTextMesh day5Reward;
    public tk2dSprite day5RewardSprite;
    public tk2dSprite day5CollectedSprite;

    /// <summary>
    /// Holds now.ToString() from OnNavigatedTo and is saved as is by OnCollect.
    /// </summary>
    private string dailyRewardDate;
    /// <summary>
    /// A 1-based day count, so day n reads DailyRewards[n - 1].
    /// </summary>
    private int dailyRewardDays;

    public static string NowKey = "Now";
    public static string DaysKey = "Days";

    public override void OnNavigatedTo(Dictionary<string, object> args)
    {
        DateTime now = DateTime.Now;
        // If a key is missing, the current local time and a day count of 0 are used.
        int days = 0;
        if (args != null)
        {
            if (args.ContainsKey(NowKey))
            {
                now = (DateTime)args[NowKey];
            }

            if (args.ContainsKey(DaysKey))
            {
                days = (int)args[DaysKey];
            }
        }

        dailyRewardDate = now.ToString();
        dailyRewardDays = days;

        // The slots cover the last five days of the period. For example, with DailyRewardPeriod 7
        // they show days 3 to 7 and read DailyRewards[2] to [6]. A slot is marked collected when
        // its day is at or before the current count, so today's slot is marked too.
        int firstDay = GameConfig.DailyRewardPeriod - 4;
        day1Name.text = GetDayName(firstDay, dailyRewardDays, now);
        day1Reward.text = Currency.FormatValue(GameConfig.DailyRewards[firstDay - 1]) + "\ncoins";
        day1RewardSprite.SetSprite("Coin01");
        day1CollectedSprite.gameObject.SetActive(dailyRewardDays >= firstDay);

        int secondDay = GameConfig.DailyRewardPeriod - 3;
        day2Name.text = GetDayName(secondDay, dailyRewardDays, now);
        day2Reward.text = Currency.FormatValue(GameConfig.DailyRewards[secondDay - 1]) + "\ncoins";
        day2RewardSprite.SetSprite("Coin01");
        day2CollectedSprite.gameObject.SetActive(dailyRewardDays >= secondDay);

        int thirdDay = GameConfig.DailyRewardPeriod - 2;
        day3Name.text = GetDayName(thirdDay, dailyRewardDays, now);
        day3Reward.text = Currency.FormatValue(GameConfig.DailyRewards[thirdDay - 1]) + "\ncoins";
        day3RewardSprite.SetSprite("Coin01");
        day3CollectedSprite.gameObject.SetActive(dailyRewardDays >= thirdDay);

        int fourthDay = GameConfig.DailyRewardPeriod - 1;
        day4Name.text = GetDayName(fourthDay, dailyRewardDays, now);
        day4Reward.text = Currency.FormatValue(GameConfig.DailyRewards[fourthDay - 1]) + "\ncoins";
        day4RewardSprite.SetSprite("Coin01");
        day4CollectedSprite.gameObject.SetActive(dailyRewardDays >= fourthDay);

        int fifthDay = GameConfig.DailyRewardPeriod;
        day5Name.text = GetDayName(fifthDay, dailyRewardDays, now);
        day5Reward.text = Currency.FormatValue(GameConfig.DailyRewards[fifthDay - 1]) + "\ndiamonds";
        day5RewardSprite.SetSprite("Diamond");
        day5CollectedSprite.gameObject.SetActive(dailyRewardDays >= fifthDay);
    }

    public override void OnNavigatedFrom()
    {
    }

    public void OnCollect()
    {
        int reward = GameConfig.DailyRewards[dailyRewardDays - 1];
        // Only the final day of the period pays diamonds, which matches the fifth slot's label and
        // sprite.
        if (dailyRewardDays == GameConfig.DailyRewardPeriod)
        {
            GameManager.AddDiamonds(reward);
        }
        else
        {
            GameManager.AddCoins(reward);
        }

        // The date and day count are set before Save so that they are stored along with the new
        // currency.
        GameManager.SetDailyRewardDate(dailyRewardDate);
        GameManager.SetDailyRewardDays(dailyRewardDays);
        GameManager.Save();

        GA.API.Design.NewEvent("Marketing:DailyReward:Day" + dailyRewardDays);

        uiControllerNavigation.CloseCurrentDialog();
    }

    private string GetDayName(int day, int currentDays, DateTime now)
    {
        // If day is 5 and currentDays is 3, diff is 2, so the slot shows the weekday name of now
        // plus two days.
        int diff = day - currentDays;
        if (diff == 0)
        {
            return "Today";
        }

        if (diff == -1)
        {
            return "Yesterday";
        }

        if (diff == 1)
        {
            return "Tomorrow";
        }

        return now.AddDays(diff).DayOfWeek.ToString();
    }
}
