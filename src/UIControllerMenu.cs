using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Application = UnityEngine.Application;

public class UIControllerMenu : UIControllerBase
{
    public UIControllerNavigation uiControllerNavigation;
    public KnightCustomizer knightCustomizer;
    public GameObject friendsPanel;

    private void Start()
    {
        knightCustomizer.EquipShield();
        knightCustomizer.EquipWeapon();
        knightCustomizer.ChangeColor();

        PlatformManager.ConfigureShare(string.Empty, GameManager.completedQuests, GameManager.coins, GameManager.level, false);
    }

    public override void OnNavigatedTo(Dictionary<string, object> args)
    {
        TileUpdater.Instance.UpdateTileRandomly();
        StartCoroutine(ShowDelayedDailyReward(2.0f));
    }

    public override void OnNavigatedFrom()
    {
    }
    
    public void OnFriendInvite()
    {
        uiControllerNavigation.ShowInviteDialog();
    }
    
    public void OnFacebookLike()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio");   
        
        if (GameManager.socialFacebook == 0)
        {
            ShowSocialRewardDialog();
            
            GameManager.SetSocialFacebook(1);
            GameManager.Save();

            GA.API.Design.NewEvent("Marketing:Social:Facebook");
        }
    }
    
    public void OnTwitterFollow()
    {
        Application.OpenURL("https://twitter.com/ExampleStudio");
        
        if (GameManager.socialTwitter == 0)
        {
            ShowSocialRewardDialog();
            
            GameManager.SetSocialTwitter(1);
            GameManager.Save();

            GA.API.Design.NewEvent("Marketing:Social:Twitter");
        }
    }
    
    public void OnYoutubeWatch()
    {
        Application.OpenURL("https://www.youtube.com/examplestudio");
        
        if (GameManager.socialYoutube == 0)
        {
            ShowSocialRewardDialog();
            
            GameManager.SetSocialYoutube(1);
            GameManager.Save();

            GA.API.Design.NewEvent("Marketing:Social:Youtube");
        }
    }
    
    public void OnGooglePlus1()
    {
        Application.OpenURL("https://google.com/+ExampleStudio");
        
        if (GameManager.socialGooglePlus == 0)
        {
            ShowSocialRewardDialog();
            
            GameManager.SetSocialGooglePlus(1);
            GameManager.Save();

            GA.API.Design.NewEvent("Marketing:Social:GooglePlus");
        }
    }

    private IEnumerator ShowDelayedDailyReward(float delay)
    {
        yield return new WaitForSeconds(delay);

        WWW www = new WWW(string.Format("http://www.google.com?t={0}", DateTime.Now.Ticks));

        yield return www;

        DateTime now;
#if !UNITY_WINRT
        try
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                throw new Exception("Couldn't connect to Google.");
            }

            string dateTime = www.responseHeaders["DATE"];

            now = DateTime.Parse(dateTime).ToUniversalTime();
        }
        catch (Exception)
        {
            now = DateTime.UtcNow;
        }
#else
        now = DateTime.UtcNow;
#endif
         
        if (!string.IsNullOrEmpty(GameManager.dailyRewardDate))
        {
            DateTime lastDailyRewardDate = DateTime.Parse(GameManager.dailyRewardDate);
            int daysDifference = (now - lastDailyRewardDate).Days;

            if (daysDifference >= 1 &&
                daysDifference < 2) // next day
            {
                int days = GameManager.dailyRewardDays;
                
                if (days < GameConfig.DailyRewardPeriod)
                {
                    days += 1;
                }
                else
                {
                    days = 1;
                }

                ShowDailyRewardDialog(now, days);
            }
            else if (daysDifference >= 2) // miss more days
            {
                ShowDailyRewardDialog(now, 1);
            }
        }
        else
        {
            ShowDailyRewardDialog(now, 1);
        }
    }

    private void ShowDailyRewardDialog(DateTime now, int days)
    {
        if (!uiControllerNavigation.IsDialogOpen())
        {
            uiControllerNavigation.ShowDailyRewardDialog(now, days);
        }
    }

    private void ShowSocialRewardDialog()
    {
        Currency coins = new Currency {value = GameConfig.SocialCoinReward};

        uiControllerNavigation.ShowInformationDialog("Reward", "Thanks for your support!\nYour reward:", coins);
    }
}
