/*
 * Shows the high-score panel while a mini-game item is selected in the inventory, and hides it for
 * any other item or when the mini-game inventory menu closes. Both event handlers are attached in
 * OnEnable and removed in OnDisable.
 */
using UnityEngine;

public class FunInventoryGui : MonoBehaviour
{
    public GameObject HighScorePanel;

    void OnEnable()
    {
        Inventory.OnItemSelected += OnItemSelected;
        MenuAnimationHandler.OnMenuClosed += OnMenuClosed;
    }

    void OnDisable()
    {
        Inventory.OnItemSelected -= OnItemSelected;
        MenuAnimationHandler.OnMenuClosed -= OnMenuClosed;
    }

    private void OnMenuClosed(MenuAnimationHandler.MenuStates menuState)
    {
        // Closing any other menu state leaves the panel as it is.
        if (menuState == MenuAnimationHandler.MenuStates.MinigameInventoryOpen)
        {
            HighScorePanel.SetActive(false);
        }
    }

    /// <summary>
    /// In the tutorial, or on a reInit selection, the panel keeps its current visibility.
    /// </summary>
    private void OnItemSelected(Item item, bool reInit)
    {
        //Disable HighscorePanel when in Tutorial
        if (FirstThreeMinutesController.Instance.IsInTutorial())
            return;

        //Dont do andything when reInit for Highscore Update
        if (reInit)
            return;

        if (item.Category == ItemCategory.Minigame)
        {
            HighScorePanel.SetActive(true);
        }
        else
        {
            HighScorePanel.SetActive(false);
        }

    }

    private void UpdateHighscorePanel()
    {
        // The invoke is resolved by name after 0.2 s, so the HighScoreGUI update on the next line
        // runs first.
        Invoke("InitFunInventoryGui", 0.2f);

        HighScorePanel.GetComponent<HighScoreGUI>().UpdatePanelAfterInvoke();
    }
}
