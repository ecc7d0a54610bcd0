/*
 * Decides when to open the in-game review prompt, starting from a bonus boost entering cooldown.
 * The request then passes several gates: not in the tutorial, at least four days since the last
 * install or update, level 5 or higher, the GUI able to show a full-screen panel, and the user not
 * having opted out. LoadValues must run before AskForReview, and it needs
 * LaunchController.Instance. It restores the install time, build id and opt-out flag from
 * PlayerPrefs, and SaveValues writes them back.
 */
using System;
using UnityEngine;

public class AskForReviewController : MonoBehaviour, ISaveController
{
    public static AskForReviewController Instance = null;
    public int LaunchesUntilPrompt;
    public bool IsAmazonAppStore = false;

	public int SecondForDelayReviewAfterStart = 10;
    private string LastReviewedVersion;
    private DateTime DateTimeLastUpdateWasInstalled;
    private bool DontAskAgainForReview = false;
    private bool isInitialized = false;
    
	private void Awake()
	{
		LaunchController.InitAwake += new LaunchController.OnInitAwakeHandler (InitAwake);

		Instance = this;
	}

	private void InitAwake()
	{
		isInitialized = true;
	}
	
    private void OnEnable()
	{
		BonusBoostController.OnBonusBoostModeTriggered += OnBonusBoostModeTriggered;
	}

    private void OnDisable()
	{
		BonusBoostController.OnBonusBoostModeTriggered -= OnBonusBoostModeTriggered;
	}

	private void OnBonusBoostModeTriggered (BonusBoostController.BonusBoostMode bonusBoostMode, int remainingBonusBoostTimeInMinutes)
	{
		if (bonusBoostMode == BonusBoostController.BonusBoostMode.IsCoolDown) 
		{
			AskForReview();
		}
	}

	public void AskForReview()
    {
		if (FirstThreeMinutesController.Instance.IsInTutorial()) 
		{
			return;
		}

        // Needs four whole days since the stored install time, so an update 3.5 days ago returns
        // here.
        if (DateTime.Now.Subtract(DateTimeLastUpdateWasInstalled).TotalDays < 4)
        {
            return;
        }

		// Invoke calls by method name after the delay, and each call to AskForReview schedules its
		// own delayed check.
		Invoke ("TrySetupAskForReview", SecondForDelayReviewAfterStart);
    }

	private void TrySetupAskForReview()
	{
		// A low level drops this attempt without rescheduling.
		if (LevelController.Instance.GetCurrentLevel() < 5)
		{
			return;
		}
		
		if (!GUIController.Instance.CanShowFullScreenPanel()) 
		{
			// Reschedules with the same delay and keeps retrying for as long as the GUI refuses
			// the panel.
			Invoke ("TrySetupAskForReview", SecondForDelayReviewAfterStart);
			return;
		}
		
		if (DontAskAgainForReview) 
		{
			return;
		}
		
		GUIController.Instance.OpenAskForReview ();
	}

    public void StoreCurrentAppVersionNumber()
    {
        // Only sets the opt-out flag, which reaches PlayerPrefs on the next SaveValues.
        DontAskAgainForReview = true;
    }

    #region ISaveController implementation

    /// <summary>
    /// Loads the values of a previously saved game.
    /// </summary>
    public void LoadValues(bool afterPause = false)
    {
        // "-1" means no record has been saved yet, as on a first run.
        LastReviewedVersion = PlayerPrefs.GetString("LastReviewedVersion", "-1");

        if (PlayerPrefs.GetInt("DontAskAgainForReview", 0) == 1)
        {
            DontAskAgainForReview = true;
        }

        if (LastReviewedVersion == "-1")
        {
            // On a first run, backdating by four days means the four-day gate in AskForReview is
            // already met.
            DateTimeLastUpdateWasInstalled = DateTime.Now.AddDays(-4);
            DontAskAgainForReview = false;
        }
        else
        {
            // The stored value is the tick count written by SaveValues.
            DateTimeLastUpdateWasInstalled = new DateTime(long.Parse(PlayerPrefs.GetString("DateTimeLastUpdateWasInstalled", "0")));

            // A stored time in the future, as after the clock was set back, is clamped to now.
            if (DateTime.Now.Subtract(DateTimeLastUpdateWasInstalled).TotalSeconds < 0)
            {
                DateTimeLastUpdateWasInstalled = DateTime.Now;
            }
        }

        // A new build restarts the four-day wait.
        if (LastReviewedVersion != "-1" && LastReviewedVersion != LaunchController.Instance.BuildId)
        {
            DateTimeLastUpdateWasInstalled = DateTime.Now;
        }

        // Records the running build so SaveValues stores it.
        LastReviewedVersion = LaunchController.Instance.BuildId;
    }

    /// <summary>
    /// Saves the values for the next game play.
    /// </summary>
    public void SaveValues()
    {
        PlayerPrefs.SetString("DateTimeLastUpdateWasInstalled", DateTimeLastUpdateWasInstalled.Ticks.ToString());
        PlayerPrefs.SetString("LastReviewedVersion", LastReviewedVersion);
        PlayerPrefs.SetInt("DontAskAgainForReview", DontAskAgainForReview ? 1 : 0);
    }

    /// <summary>
    /// Serializes the values of the controller to a JSONObject, e.g. for Savegames.
    /// </summary>
    /// <returns>The serialized values as a JSONObject</returns>
    public void SerializeValues(ref JSONObject json)
    {
    }

    /// <summary>
    /// Deserializes the values and loads stored values to the controller.
    /// </summary>
    /// <param name="json">The JSON object to read the values from.</param>
    public void DeserializeValues(JSONObject json)
    {
    }

    #endregion
}
