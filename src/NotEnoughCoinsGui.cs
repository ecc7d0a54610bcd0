using UnityEngine;

public class NotEnoughCoinsGui : GUIPanelView
{
    #region Methods
    /// <summary>
    /// Configure the gui
    /// </summary>
    protected override void CreateView()
    {
        var item = Inventory.Instance.ActualItem;

        // Without a current item nothing is hidden, and ActionClose likewise restores nothing.
        if (item == null) { return; }

        // The preview is hidden for toys, minigames and fun upgrades. ActionClose only brings it
        // back for toys.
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
        CloseView();

        var item = Inventory.Instance.ActualItem;

        if (item != null && item.Category == ItemCategory.Toy && MiniGameInventoryPreview.Instance != null)
        {
            MiniGameInventoryPreview.Instance.ShowLastPreview();
        }
    }

    /// <summary>
    /// Fires if the user pressed on the go to shop button
    /// </summary>
    public void ActionGoToShop()
    {
        // The menu shuts at once and the coin shop opens 0.5 s later by method name, after this
        // panel has closed.
        MenuAnimationHandler.Instance.CloseMenuInstantly(false);
        Invoke("OpenCoinShopAfterInvoke", 0.5f);
        CloseView();
    }

    /// <summary>
    /// Close this view.
    /// </summary>
    private void CloseView()
    {
        // Inventory.Instance.ActualItem is checked with a Unity null test, because a destroyed
        // object counts as null there.
        if (AnimationController.Instance && AnimationController.Instance.IsMouthOpen())
        {
            AnimationController.Instance.CloseMouth();
        }
        GUIController.Instance.CloseFeedbackPanel(gameObject, true);
    }

    /// <summary>
    /// Opens the coin shop after invoke.
    /// </summary>
    private void OpenCoinShopAfterInvoke()
    {
        GUIController.Instance.OpenCoinManagerPanel();
    }
    #endregion
}
