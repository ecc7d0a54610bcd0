/*
 * Moves the frog in the jump minigame every physics step, either from arrow keys and held
 * on-screen buttons or from device tilt. Button roles come from the GameObject's name: the two
 * touch buttons latch a held flag while pressed, and the control-change button toggles between the
 * two input modes.
 */
using UnityEngine;

public class MiniGameFroggyJumpControlButtons : MonoBehaviour 
{
    private bool leftButtonClicked;
    private bool rightButtonClicked;

    private bool acceleratorIsActive;

    /// <summary>
    /// Scales every move: arrow keys move by 1/3 of it, held buttons by 1.7 times it, and tilt by
    /// acceleration.x times 9, so a tilt of 0.2 moves 1.8.
    /// </summary>
    private float moveIntensity = 1f;

    private void FixedUpdate()
    {
        if (!this.acceleratorIsActive)
        {
            if (Input.GetKey("left"))
            {
                MiniGameFroggyJumpController.Instance.MoveFrog(-this.moveIntensity / 3f);

                // Only leftward input, from a key or the left button, ends tutorial step 1.
                if (MiniGameFroggyJumpController.Instance.CurrentPlayState == MiniGameFroggyJumpController.PlayState.Tutorial)
                {
                    MiniGameFroggyJumpController.Instance.StopTutorialSequence(1);
                }
            }

            if (Input.GetKey("right"))
            {
                MiniGameFroggyJumpController.Instance.MoveFrog(this.moveIntensity / 3f);
            }

            if (this.leftButtonClicked)
            {
                MiniGameFroggyJumpController.Instance.MoveFrog(-this.moveIntensity * 1.7f);

                if (MiniGameFroggyJumpController.Instance.CurrentPlayState == MiniGameFroggyJumpController.PlayState.Tutorial)
                {
                    MiniGameFroggyJumpController.Instance.StopTutorialSequence(1);
                }
            }

            if (this.rightButtonClicked)
            {
                MiniGameFroggyJumpController.Instance.MoveFrog(this.moveIntensity * 1.7f);
            }

            // Any release of the main mouse button clears both held flags, as does OnPress(false).
            if (Input.GetMouseButtonUp(0))
            {
                this.leftButtonClicked = false;
                this.rightButtonClicked = false;
            } 
        }
        else
        {
            // Tilt below 0.001 in magnitude is ignored.
            if (Mathf.Abs(Input.acceleration.x) > 0.001f)
            {
                MiniGameFroggyJumpController.Instance.MoveFrog(Input.acceleration.x * 9f);
            }
        }

        
    }

    private void OnPress(bool pressed)
    {
        if (pressed)
        {
            switch (this.name)
            {
                case "TouchButtonLeft":
                    this.leftButtonClicked = true;
                    break;

                case "TouchButtonRight":
                    this.rightButtonClicked = true;
                    break;
            }
        }
        else
        {
            this.leftButtonClicked = false;
            this.rightButtonClicked = false;
        }
    }

    private void OnClick()
    {
        if (this.name == "ChangeControlButton")
        {
            this.ChangeControl();
        }
    }

    public void ChangeControl()
    {
        // The new mode flag is handed to the GUI controller, and during the tutorial a switch ends
        // step 2.
        this.acceleratorIsActive = !this.acceleratorIsActive;

        MiniGameFroggyJumpGuiController.Instance.ActivateTouchButtons(this.acceleratorIsActive);

        if (MiniGameFroggyJumpController.Instance.CurrentPlayState == MiniGameFroggyJumpController.PlayState.Tutorial)
        {
            MiniGameFroggyJumpController.Instance.StopTutorialSequence(2);
        }
    }
}
