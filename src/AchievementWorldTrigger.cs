/*
 * Opens the achievement panel when Helpers.IsObjectHit reports this object's collider as hit and
 * no blocking game or UI state is active. Update runs the hit test first and the gate checks only
 * after it succeeds; it then hides the feedback bubble and locks buttons for half a second before
 * opening the panel.
 */
using UnityEngine;

/// <summary>
/// Here the permission is granted to show the achievement panel
/// </summary>
public class AchievementWorldTrigger : MonoBehaviour
{
    void Update()
    {
        if (Helpers.IsObjectHit(collider, name) && CanGoToAchievementPanel())
        {
            BubbleFeedbackAnimationController.Instance.HideBubble();

            GUIController.Instance.LockButtons(0.5f);
            GUIController.Instance.OpenAchievementPanel();
        }
    }

    
    /// <summary>
    /// Each check returns false as soon as it finds a blocking state: tutorial, an open panel, a
    /// menu that is not closed, locked buttons, level-up preparation, timebreaker, a non-game
    /// camera mode or a running minigame.
    /// </summary>
    private bool CanGoToAchievementPanel()
    {
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            return false;
        }

        if (GUIController.Instance.IsAnyPanelOpen())
        {
            return false;
        }

        if (MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed)
        {
            return false;
        }

        if (GUIController.Instance.ButtonsAreLocked())
        {
            return false;
        }

        if (GUIController.Instance.IsGuiPreparedForLevelUp())
        {
            return false;
        }

        if (TimebreakerController.Instance.IsInTimebreaker)
        {
            return false;
        }

        if (MenuCamera.Instance.ActualCameraMode != MenuCamera.CameraMode.Game)
        {
            return false;
        }

        if (AnimationController.Instance.IsPlayingMinigames)
        {
            return false;
        }

        // A negative local Y on the needs-food panel also blocks opening.
        if (MenuAnimationHandler.Instance.PanelNeedsFood.transform.localPosition.y < 0)
        {
            return false;
        }

        return true;
    }
}
