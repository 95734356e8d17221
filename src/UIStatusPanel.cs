/*
 * Shows coins, diamonds, level and experience. Update rewrites the coin and diamond text every
 * frame, while level and experience change only when UpdateUI is called.
 */
using System.Globalization;
using UnityEngine;

public class UIStatusPanel : MonoBehaviour
{
    public tk2dTextMesh textCoins;
    public tk2dTextMesh textDiamonds;
    public tk2dTextMesh textLevel;
    public tk2dTextMesh textExperience;
    public tk2dUIProgressBar progressBarExperience;

	private void Update ()
    {
        textCoins.text = GameManager.coins.ToString("C0", CultureInfo.InvariantCulture);
        textDiamonds.text = GameManager.diamonds.ToString("C0", CultureInfo.InvariantCulture);
	}

    public void UpdateUI()
    {
        textCoins.text = GameManager.coins.ToString("C0", CultureInfo.InvariantCulture);
        textDiamonds.text = GameManager.diamonds.ToString("C0", CultureInfo.InvariantCulture);

        // Used as the bar value and, multiplied by 100, as the percent text.
        float levelProgress = GameManager.GetLevelProgress();

        progressBarExperience.Value = levelProgress;
        // Progress is truncated to a whole percent: 0.876 becomes 87.
        textExperience.text = ((int)(100 * levelProgress)).ToString();
        textLevel.text = GameManager.level.ToString();
    }
}
