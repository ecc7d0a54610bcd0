/*
 * Shows a countdown offering the player a continue for a karma cost. Init reads the cost, sets the
 * labels and starts a timer task that updates a fill sprite and a seconds label every frame,
 * closing as game over when time runs out. ActionSecondChance stops the timer and either spends
 * the karma to continue or, when karma is short, hides the minigame GUI and opens the karma panel.
 */
using UnityEngine;
using System.Collections;

public class MinigameUiEffectSecondChance : MonoBehaviour {
    
    public UILabel LabelTitle;
    public UILabel LabelPrice;
    public UISprite FillSpriteTimer;
    public UILabel LabelTimer;

    private TaskManagerTask timer;
    private int price = 0;
    
    public void Init(int time) {
        
        price = LaunchController.Instance.SecondChanceCost;
        LabelTitle.text = Localization.Get("MiniGameUiEffects.Minigame.Continue");
        LabelPrice.text = string.Empty + price;

        timer = new TaskManagerTask(StartTimer(System.DateTime.Now, time), true);
    }
    
    
    private IEnumerator StartTimer(System.DateTime starTime, int duration){
        while (true) {
            // Measured with wall-clock DateTime. Example: duration 10 with 3.2 seconds elapsed
            // gives timeLeft 6.8, fill 0.68 and the label "7s".
            double timeLeft = duration - System.DateTime.Now.Subtract(starTime).TotalSeconds;
            FillSpriteTimer.fillAmount = (float)(timeLeft / (float)duration);
            LabelTimer.text = Mathf.CeilToInt((float)timeLeft) + "s";

            if (timeLeft <= 0) {
                ActionClose();
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }
    
    private void ActionClose() {
        if (timer != null)
        {
            timer.Stop();
        }
        HideMinigameUIEffects(MinigameUiEffects.GameOverUiHideAction.GameOver);
    }

    private void HideMinigameUIEffects(MinigameUiEffects.GameOverUiHideAction gameOver)
    {
        MinigameUiEffects.Instance.HideSecondChanceTimer(gameOver);
    }

    public void ActionSecondChance() {
        if (timer != null)
        {
            timer.Stop();
        }

        // Karma exactly equal to the price is enough to continue.
        if (Player.Instance.GetKarma() >= price)
        {
            Player.Instance.KarmaRemove(price, Enums.AutoSaveCause.Minigames);
            HideMinigameUIEffects(MinigameUiEffects.GameOverUiHideAction.SecondChance);

        }
        else {
            MiniGameGui.Instance.SetGuiVisibility(false);
            GUIController.Instance.OpenKarmaManagerPanel();
            HideMinigameUIEffects(MinigameUiEffects.GameOverUiHideAction.HiddenForShop);
        }
    }
}
