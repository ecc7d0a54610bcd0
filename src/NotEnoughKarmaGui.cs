using UnityEngine;

public class NotEnoughKarmaGui : GUIPanelView
{

    #region Fields

    /// <summary>
    /// Set by the caller. If it is true and the panel is dismissed without going to the shop, the
    /// task quest panel opens again.
    /// </summary>
    private bool calledByTaskQuest = false;

    #endregion


    #region Properties
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="NotEnoughKarmaGui"/> called by task quest.
    /// </summary>
    /// <value>
    /// <c>true</c> if called by task quest; otherwise, <c>false</c>.
    /// </value>
    public bool CalledByTaskQuest
    {
        get { return calledByTaskQuest; }
        set { calledByTaskQuest = value; }
    }

    #endregion

    #region Methods
    /// <summary>
    /// Configure the gui
    /// </summary>
    protected override void CreateView()
    {
        var item = Inventory.Instance.ActualItem;

        if (item == null) { return; }

        if (item.Category == ItemCategory.Toy || item.Category == ItemCategory.Minigame
            || item.Category == ItemCategory.FunUpgrade)
        {
            if (MiniGameInventoryPreview.Instance != null)
            {
                MiniGameInventoryPreview.Instance.HidePreview();
            }
        }
    }

    /// <summary>
    /// Fires if the user pressed on the close button
    /// </summary>
    public void ActionClose()
    {
        CloseView(false);

        var item = Inventory.Instance.ActualItem;

        if (item != null && item.Category == ItemCategory.Toy && MiniGameInventoryPreview.Instance != null)
        {
            MiniGameInventoryPreview.Instance.ShowLastPreview();
        }
    }

    /// <summary>
    /// Fires if the user pressed on the go to karma shop button
    /// </summary>
    public void ActionGoToShop()
    {
        CloseView(true);

        // The menu is closed only when it is open, unlike NotEnoughCoinsGui, which always closes
        // it.
        if (MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed)
        {
            MenuAnimationHandler.Instance.CloseMenuInstantly(false);
        }

        Invoke("OpenKarmaShopAfterInvoke", 0.5f);
    }

    /// <summary>
    /// Close this view.
    /// </summary>
    private void CloseView(bool goToKarmaShop)
    {
        if (AnimationController.Instance && AnimationController.Instance.IsMouthOpen())
        {
            AnimationController.Instance.CloseMouth();
        }
        GUIController.Instance.CloseNotEnoughKarmaPanel(gameObject, goToKarmaShop);

        if (CalledByTaskQuest && !goToKarmaShop)
        {
            // Invoke runs on this component, so the reopen only happens if the component is still
            // alive 0.5 s later.
            Invoke("OpenTaskQuestPanelAfterInvoke", 0.5f);
        }
    }

    /// <summary>
    /// Opens the karma shop after invoke.
    /// </summary>
    private void OpenKarmaShopAfterInvoke()
    {
        GUIController.Instance.OpenKarmaManagerPanel();
    }

    /// <summary>
    /// Opens the task quest panel after invoke.
    /// </summary>
    private void OpenTaskQuestPanelAfterInvoke()
    {
        GUIController.Instance.OpenTaskQuestPanel();
    }
    #endregion
}
