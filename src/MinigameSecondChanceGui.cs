/*
 * Runs the second-chance offer after a mini game. CreateView shows the score with its star tier
 * and starts a 10-second countdown task. When the countdown reaches zero or the player taps
 * continue, the panel closes and the game-over screen opens a second later. Paying karma instead
 * starts the second chance and closes the panel without opening game over.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Second chance panel shown when a mini game ends
/// </summary>

public class MinigameSecondChanceGui : GUIPanelView
{
    /// <summary>
    /// Labels
    /// </summary>
    public UILabel LabelDescription1;
    public UILabel LabelDescription2;
	
	public UILabel LabelPoints;
	public UILabel LabelTimer;
	
    public UISprite SpriteStar;

    /// <summary>
    /// Timer
    /// </summary>
	private TaskManagerTask timer;

    /// <summary>
    /// Shows the points with their star level and starts the countdown.
    /// </summary>
    protected override void CreateView()
    {
		int points = MiniGameController.Instance.PointCounter;
		LabelPoints.text = "" + points;

        // Below the bronze minimum the tier is wood, then bronze up to the silver minimum, silver
        // up to the gold minimum, and gold from there on; with minimums of 100, 200 and 300, a
        // score of 250 is silver.
        HighScoreController.HighScoreLevel level = HighScoreController.HighScoreLevel.Wood;
        if (points >= HighScoreController.Instance.GetMinBronze() && points < HighScoreController.Instance.GetMinSilver())
        {
            level = HighScoreController.HighScoreLevel.Bronze;
        }
        else if (points >= HighScoreController.Instance.GetMinSilver() && points < HighScoreController.Instance.GetMinGold())
        {
            level = HighScoreController.HighScoreLevel.Silver;
        }
        else if (points >= HighScoreController.Instance.GetMinGold())
        {
            level = HighScoreController.HighScoreLevel.Gold;
        }

        switch (level)
        {
            case HighScoreController.HighScoreLevel.Wood:
                SpriteStar.spriteName = "iconGameStarWood_Filled";
                break;
            case HighScoreController.HighScoreLevel.Bronze:
                SpriteStar.spriteName = "iconGameStarBronze_Filled";
                break;
            case HighScoreController.HighScoreLevel.Silver:
                SpriteStar.spriteName = "iconGameStarSilver_Filled";
                break;
            case HighScoreController.HighScoreLevel.Gold:
                SpriteStar.spriteName = "iconGameStarGold_Filled";
                break;                
        }

		timer = new TaskManagerTask(StartTimer(DateTime.Now, 10), true);
	
    }
	private IEnumerator StartTimer(DateTime starTime, int duration)
	{
		while (true)
		{
			// Whole seconds left, measured by the wall clock, so Time.timeScale has no effect;
			// after 3.7 s elapsed this is 10 - 3 = 7. The check repeats once per frame.
			int timeLeft = duration - (int)DateTime.Now.Subtract(starTime).TotalSeconds;
			LabelTimer.text = Helpers.GetTimeStringFromSeconds(timeLeft, true);
			
			if (timeLeft <= 0)
			{
				ActionClose();
				break;
			}
			
			yield return null;
		}
    }
    /// <summary>
    /// Method to show game over screen, after this panel is closed
    /// </summary>
    void StartGameOver()
    {
        MiniGameController.Instance.OpenMinigameGameOverScreen();
    }
    /// <summary>
    /// Close view
    /// </summary>
    void CloseView() {
		
		// Stopping the task first keeps the countdown from calling ActionClose again after the
		// panel has closed.
		if(timer != null){timer.Stop();}
		
		GUIController.Instance.CloseFeedbackPanel(gameObject, false);
        
    }
    /// <summary>
    /// Button TapToContinue. Close this panel, show gameover
    /// </summary>
    public void ActionClose()
    {
        CloseView();
        Invoke("StartGameOver", 1f);
    }
	
	public void ActionSecondChance()
	{
		 // Costs 5 karma; with less, the karma manager panel opens instead. In both cases the
		 // panel closes without scheduling game over.
		 if (Player.Instance.GetKarma() >= 5)
        {
			Player.Instance.KarmaRemove(5, Enums.AutoSaveCause.Minigames);
			MiniGameController.Instance.StartSecondChance();
        }
        else
        {
            GUIController.Instance.OpenKarmaManagerPanel();
        }
		
		 CloseView();
	}
}
