/*
 * Pages through the chapters and plays or buys the one shown. selectedChapter is its only state:
 * OnNavigatedTo resets it, PrevChapter and NextChapter move it by one, and every change ends in
 * UpdateUI, which redraws the name, sprite and arrow buttons and, for a locked chapter, the star
 * requirement and diamond price. Interact either sets up GameManager and loads the chapter's scene
 * or tries a purchase, and the purchase dialogs the UIChapter entries ask for come back through
 * the IPurchaseCallback methods to uiControllerNavigation.
 */
using System.Collections.Generic;
using UnityEngine;

using Application = UnityEngine.Application;

public class UIControllerChapters : UIControllerBase, IPurchaseCallback
{
    public UIControllerNavigation uiControllerNavigation;
    public tk2dTextMesh labelChapter;
    public tk2dTextMesh labelInteraction;
    public tk2dTextMesh labelRequirement;
    public tk2dSprite spriteChapter;
    public GameObject pervChapterButton;
    public GameObject nextChapterButton;
    public GameObject hideableObjects;
    public UIPrice chapterPrice;
    public UIChapter[] chapters;

    private UIChapter selectedChapter;

    private void Start()
    {
        foreach (UIChapter uiChapter in chapters)
        {
            uiChapter.SetPurchaseHandler(this);
        }
    }

    void Update()
    {
        // GetButtonDown is true only on the frame of the press, so holding the key moves one
        // chapter; the axis sign picks the direction.
        if (Input.GetButtonDown("Horizontal"))
        {
            float horizontalValue = Input.GetAxis("Horizontal");

            if (horizontalValue < 0)
            {
                PrevChapter();
            }
            else if (horizontalValue > 0)
            {
                NextChapter();
            }
        }
    }

    public override void OnNavigatedTo(Dictionary<string, object> args)
    {
        // Each visit starts at the first chapter; an empty chapters array throws here.
        selectedChapter = chapters[0];
        UpdateUI();
    }

    public override void OnNavigatedFrom()
    {
    }

    public void PrevChapter()
    {
        if (HasPrevChapter())
        {
            // Relies on each entry's chapterIndex equalling its position in chapters, and on
            // GameConfig.Chapters using the same order.
            selectedChapter = chapters[selectedChapter.chapterIndex - 1];
            UpdateUI();
        }
    }

    public void NextChapter()
    {
        if (HasNextChapter())
        {
            selectedChapter = chapters[selectedChapter.chapterIndex + 1];
            UpdateUI();
        }
    }

    public void Interact()
    {
        // A chapter is playable when bought or unlocked by the stars of the chapter before.
        if (selectedChapter.IsPurchased() || selectedChapter.IsUnlocked())
        {
            Chapter chapter = GameConfig.Chapters[selectedChapter.chapterIndex];

            // An unloadable scene leaves everything as it was: no event, no GameManager change, no
            // loading dialog.
            if (Application.CanStreamedLevelBeLoaded(chapter.uniqueId))
            {
                GA.API.Design.NewEvent("Gameplay:SelectedChapter:" + chapter.uniqueId);

                GameManager.Start();
                GameManager.levelConfig = new LevelConfig
                {
                    levelName = chapter.uniqueId,
                    terrainType = chapter.terrainType,
                    order = selectedChapter.chapterIndex
                };

                uiControllerNavigation.ShowLoadingDialog();
                Application.LoadLevel(chapter.uniqueId);
            }
        }
        else
        {
            // Redrawing afterwards shows Play at once if the purchase completed within the call.
            selectedChapter.TrySingleCurrencyPurchase();
            UpdateUI();
        }
    }

    private void UpdateUI()
    {
        labelChapter.text = selectedChapter.displayName;
        spriteChapter.SetSprite(selectedChapter.spriteName);
        bool showDetails = !selectedChapter.IsPurchased() && !selectedChapter.IsUnlocked();

        if (showDetails)
        {
            Chapter chapter = GameConfig.Chapters[selectedChapter.chapterIndex];
            // requiredStars 1 gives "Earn 1 star ..." and 3 gives "Earn 3 stars ..."; only values
            // above 1 add the s.
            labelRequirement.text = string.Format("Earn {0} star{1} in the chapter before to unlock OR", chapter.requiredStars, chapter.requiredStars > 1 ? "s" : string.Empty);
            labelInteraction.text = "Buy";
            chapterPrice.SetCurrency(new Currency { type = CurrencyType.Diamond, value = selectedChapter.GetDiamondCost() });
        }
        else
        {
            labelInteraction.text = "Play";
        }
        hideableObjects.SetActive(showDetails);

        pervChapterButton.SetActive(HasPrevChapter());
        nextChapterButton.SetActive(HasNextChapter());
    }

    private bool HasPrevChapter()
    {
        return selectedChapter.chapterIndex > 0;
    }

    private bool HasNextChapter()
    {
        return selectedChapter.chapterIndex < chapters.Length - 1;
    }

    #region IPurchaseCallback implementation

    public void PurchaseDialogShowRequested(PurchasableItem purchasable)
    {
        uiControllerNavigation.ShowPurchaseDialog(purchasable);
    }

    public void PurchaseDialogCloseRequest()
    {
        // Closing redraws, so a purchase made in the dialog shows as Play.
        uiControllerNavigation.CloseCurrentDialog();

        UpdateUI();
    }

    public void ShopDialogShowRequested()
    {
        uiControllerNavigation.ShowShopDialog();
    }

    #endregion
}
