/*
 * Shows or hides the assigned bonus boost panel so it matches the controller's bonus mode, its
 * double-coins flag and the timebreaker state. On enable it subscribes to two static events and
 * then syncs the panel once with the current state. Event callbacks then toggle it until OnDisable
 * unsubscribes.
 */
using UnityEngine;

public class BonusBoostInventoryGui : MonoBehaviour
{
    #region PUBLIC PROPERTIES
    public GameObject BonusBoostPanel;
    public bool ShowWhileInTimebreakerGui = false;
    #endregion

    #region UNITY_FUNCTIONS
    /// <summary>
    /// The two checks below are exact negations of each other, so the panel always ends up either
    /// hidden or shown after enabling.
    /// </summary>
    void OnEnable()
    {
        BonusBoostController.OnBonusBoostModeTriggered +=
            new BonusBoostController.OnBonusBoostModeTriggeredHandler(SetBonusBoostState);
        TimebreakerController.OnTimebreakerTriggered +=
            new TimebreakerController.TimebreakerTriggeredAction(this.OnTimebreakerTriggered);

        if (!BonusBoostController.Instance.IsInBonusMode() && !BonusBoostController.Instance.DoubleCoinsInMinigames)
        {
            this.DeactivateCoinBoostPanel();
        }

        if (BonusBoostController.Instance.IsInBonusMode() || BonusBoostController.Instance.DoubleCoinsInMinigames)
        {
            this.ShowBonusBoostGuiForMiniGameInventory();
        }
    }

    /// <summary>
    /// Removing a new delegate still works because delegates compare equal by target and method;
    /// without this, the static events would keep calling a disabled component.
    /// </summary>
    void OnDisable()
    {
        BonusBoostController.OnBonusBoostModeTriggered -= this.SetBonusBoostState;
        TimebreakerController.OnTimebreakerTriggered -=
            new TimebreakerController.TimebreakerTriggeredAction(this.OnTimebreakerTriggered);
    }
    #endregion

    #region PUBLIC FUNCTIONS
    /// <summary>
    /// Entering the timebreaker only hides the panel, and only when neither
    /// ShowWhileInTimebreakerGui nor double coins is set; otherwise the panel keeps its state.
    /// Leaving the timebreaker re-shows it whenever a boost still applies.
    /// </summary>
    void OnTimebreakerTriggered(bool isInTimebreaker)
    {
        if (isInTimebreaker)
        {
            if (!this.ShowWhileInTimebreakerGui && !BonusBoostController.Instance.DoubleCoinsInMinigames)
            {
                this.DeactivateCoinBoostPanel();
            }
        }
        else
        {
            if (BonusBoostController.Instance.IsInBonusMode() || BonusBoostController.Instance.DoubleCoinsInMinigames)
            {
                this.ShowBonusBoostGuiForMiniGameInventory();
            }
        }
    }
    #endregion

    #region PRIVATE FUNCTIONS
    /// <summary>
    /// An unassigned or destroyed panel tests false through Unity's object bool, so this and
    /// DeactivateCoinBoostPanel do nothing then.
    /// </summary>
    private void ShowBonusBoostGuiForMiniGameInventory()
    {
        if (this.BonusBoostPanel)
        {
            this.BonusBoostPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Every mode except IsActive hides the panel; the remaining minutes are not used here.
    /// </summary>
    private void SetBonusBoostState(BonusBoostController.BonusBoostMode bonusBoostMode, int remainingBonusBoostTimeInMinutes)
    {
        if (bonusBoostMode != BonusBoostController.BonusBoostMode.IsActive)
        {
            this.DeactivateCoinBoostPanel();
        }
        else
        {
            this.ShowBonusBoostGuiForMiniGameInventory();
        }
    }

    private void DeactivateCoinBoostPanel()
    {
        if (this.BonusBoostPanel)
        {
            this.BonusBoostPanel.SetActive(false);
        }
    }
    #endregion
}
