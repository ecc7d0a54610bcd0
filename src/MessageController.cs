/*
 * Queues in-game pop-up messages and hands them one at a time to MessageGUI. Producers, including
 * the illness and app-of-the-day events, call the New* methods, which fill a GameMessage with
 * localization keys and rewards and pass it to CheckMessage for tutorial filtering and duplicate
 * rejection before it joins GameMessages. Showing is driven by the canDisplayNextMessage flag:
 * SetCanDisplayNext raises it once no blocking UI is up, Update then pops the head of the queue,
 * and NextMessage rearms the flag half a second later. The queue and that flag are the state these
 * paths share.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MessageController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no check, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static MessageController Instance;

    /// <summary>
    /// Cleared by the first accepted message, so only that message waits one second before display;
    /// every later message tries to display at once.
    /// </summary>
    private bool isFirstMessage = true;
    /// <summary>
    /// Raised by SetCanDisplayNext and lowered when a message is shown or the UI is blocked; while
    /// true, Update tries to show a message every frame.
    /// </summary>
    private bool canDisplayNextMessage;

    /// <summary>
    /// First-in, first-out queue: accepted messages are appended and DisplayGameMessage takes index
    /// 0. The message on screen has already been removed, so duplicate checks see only waiting
    /// messages.
    /// </summary>
    public List<GameMessage> GameMessages = new List<GameMessage>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means a disabled controller queues nothing
    /// from these events and leaves no handler behind on the static events.
    /// </summary>
    private void OnEnable()
    {
        IllnessController.OnIllnessOccured += OnIllnessOccured;
        AppOfTheDayController.OnAppOfTheDayRewardOccured += OnAppOfTheDayRewardOccured;
    }

    private void OnDisable()
    {
        IllnessController.OnIllnessOccured -= OnIllnessOccured;
        AppOfTheDayController.OnAppOfTheDayRewardOccured -= OnAppOfTheDayRewardOccured;
    }

    /// <summary>
    /// Both arguments are ignored, so every illness event queues the same generic Illness message,
    /// and further ones are dropped while it waits.
    /// </summary>
    private void OnIllnessOccured(Illness illness, bool wasIllbefore)
    {
		NewException(GameMessageType.Illness);
    }

    private void OnAppOfTheDayRewardOccured(List<Reward> rewards)
    {
        this.NewAppOfTheDayBonusMessage(rewards);
    }

    /// <summary>
    /// Once raised, the flag stays up while the queue is empty, so DisplayGameMessage runs each
    /// frame and a message accepted later shows on the next frame.
    /// </summary>
    private void Update()
    {
        if (this.canDisplayNextMessage)
        {
            this.DisplayGameMessage();
        }
    }

    /// <summary>
    /// Gate for every New* method. A rejected message is dropped with no log, and its rewards go
    /// with it.
    /// </summary>
    private void CheckMessage(GameMessage gameMessage)
    {
        //if player is in tutorial, block all MessageTypes except QuestTask
        if (FirstThreeMinutesController.Instance.IsInTutorial() && gameMessage.MessageType != GameMessageType.QuestTask)
        {
            // During the tutorial only QuestTask passes; EventTask and all other types are lost
            // rather than held back for later.
            return;
        }

        if (!this.ExceptionAllreadyInList(gameMessage))
        {
            this.GameMessages.Add(gameMessage);
            if (this.isFirstMessage)
            {
                this.isFirstMessage = false;
                // Invoke looks the method up by its name string, so renaming SetCanDisplayNext
                // breaks this call with no compile error.
                this.Invoke("SetCanDisplayNext", 1f); 
            }
            else {
                this.SetCanDisplayNext();
            }
        }
    }

    /// <summary>
    /// Several Achievement messages may wait together, but ExceptionAllreadyInList rejects a second
    /// one whose Achievement compares equal with == to one already queued.
    /// </summary>
    public void NewAchivementMessage(MyAchievement achievement)
    {
        // MessageType is set to Achievement.
        // That type decides which duplicate rule applies.
        GameMessage gameMessage = new GameMessage
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = GameMessageType.Achievement,
            Achievement = achievement,
            Rewards = achievement.GetRewards()
        };
        
        CheckMessage(gameMessage);
    }

    /// <summary>
    /// SponsorReward allows one waiting message; a second call while the first is still queued is
    /// discarded together with its rewards list.
    /// </summary>
    public void NewSponsorReward(List<Reward> sponsorReward)
    {
        GameMessage gameMessage = new GameMessage
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = GameMessageType.SponsorReward,
            Title = "SponsorPay.Reward.Title",
            Rewards = sponsorReward
        };

        CheckMessage(gameMessage);
    }

    /// <summary>
    /// VideoReward, like SponsorReward, allows only one waiting message, so back-to-back video
    /// rewards keep just the first until it is shown.
    /// </summary>
    public void NewVideoReward(List<Reward> videoReward)
    {
        GameMessage gameMessage = new GameMessage
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = GameMessageType.VideoReward,
            Title = "Video.Reward.Title",
            Rewards = videoReward
        };

        CheckMessage(gameMessage);
    }

    /// <summary>
    /// Builds the text key straight from the arguments: ("Twitter", true) gives
    /// "VideoShare.Message.Twitter.Success" and type VideoUploadTwitterResult.
    /// </summary>
    public void NewVideoUploadResultMessage(string networkName, bool success)
    {
        GameMessageType messageType = GameMessageType.VideoUploadFacebookResult;
        string descriptionKey = "VideoShare.Message." + networkName + (success ? ".Success" : ".Failure");
        // A name matching none of the four cases keeps the Facebook result type but still gets its
        // own text key. None of these result types has a duplicate rule, so repeats are all
        // queued.
        switch (networkName)
        {
            case "Facebook":
                messageType = GameMessageType.VideoUploadFacebookResult;
                break;
            case "Twitter":
                messageType = GameMessageType.VideoUploadTwitterResult;
                break;
            case "YouTube":
                messageType = GameMessageType.VideoUploadYouTubeResult;
                break;
            case "Kamcord":
                messageType = GameMessageType.VideoUploadKamCordResult;
                break;
        }

		
        GameMessage gameMessage = new GameMessage
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = messageType,
            Title = "VideoShare.Message.Title",
            Text = descriptionKey,
        };
		
        CheckMessage(gameMessage);		
    }

    /// <summary>
    /// NewException can also queue a FacebookLike message with other keys; both share the
    /// one-waiting-message rule, so either one blocks the other.
    /// </summary>
    public void NewFacebookLike(List<Reward> rewards)
    {
        GameMessage gameMessage = new GameMessage
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = GameMessageType.FacebookLike,
            Title = "FacebookLikeFeedback.DescriptionShort",
            Rewards = rewards
        };

        CheckMessage(gameMessage);
    }

    public void NewFacebookInviteRewardMessage(List<Reward> rewards)
    {
        GameMessage gameMessage = new GameMessage
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = GameMessageType.FacebookInviteReward,
            Title = "FB.Invite.Reward.Title",
            Text = "FB.Invite.Reward.Description",
            Rewards = rewards
        };

        CheckMessage(gameMessage);
    }

    public void NewWelcomePresentRewardMessage(List<Reward> rewards)
    {
        GameMessage gameMessage = new GameMessage
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = GameMessageType.InviteCodeWelcome,
            Title = "InviteCode.Welcome.Reward.Title",
            Text = string.Empty,
            Rewards = rewards
        };

        CheckMessage(gameMessage);
    }

    /// <summary>
    /// InviteCodeError has no duplicate rule, so this message and the redeemed error can wait side
    /// by side.
    /// </summary>
    public void NewInviteCodeInvalidErrorMessage()
    {
        GameMessage gameMessage = new GameMessage
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = GameMessageType.InviteCodeError,
            Title = "InviteCode.EnterCode.Error.Invalid.Title",
            Text = "InviteCode.EnterCode.Error.Invalid.Message"
        };

        CheckMessage(gameMessage);
    }

    public void NewInviteCodeRedeemedErrorMessage()
    {
        GameMessage gameMessage = new GameMessage
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = GameMessageType.InviteCodeError,
            Title = "InviteCode.EnterCode.Error.Invalid.Title",
            Text = "InviteCode.EnterCode.Error.Redeemed.Message"
        };

        CheckMessage(gameMessage);
    }

    public void NewInviteCodeInviteRewardMessage(List<Reward> rewards)
    {
        GameMessage gameMessage = new GameMessage
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = GameMessageType.InviteCodeInviteReward,
            Title = "InviteCode.Invite.Success.Titel",
            Text = string.Empty,
            Rewards = rewards
        };

        CheckMessage(gameMessage);
    }
	
	/// <summary>
	/// On failure Text is whatever the caller passed as error, so a failure without that argument
	/// leaves Text null.
	/// </summary>
	public void NewPurchaseRestoreResultMessage(bool success, string error = null)
	{
	    GameMessage gameMessage = new GameMessage
	    {
	        ExceptionTyp = ExceptionTyp.None,
	        MessageType = success ? GameMessageType.PurchaseRestoredCompleted : GameMessageType.PurchaseRestoredFailed,
			Title = "InAppShop.Restore.Message.Title",
			Text = success ? "InAppShop.Restore.Message.Success" : error
	    };

        CheckMessage(gameMessage);
	}

    /// <summary>
    /// DailyReward allows one waiting message; a second bonus arriving before the first is shown is
    /// discarded.
    /// </summary>
    public void NewDailyBonusMessage(List<Reward> dailyBonus)
    {
        GameMessage gameMessage = new GameMessage
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = GameMessageType.DailyReward,
            Title = "DailyReward.Title",
            Rewards = dailyBonus
        };

        CheckMessage(gameMessage);
    }

    public void NewCoinBoostBonusMessage(List<Reward> coinBoostBonus)
    {
        GameMessage gameMessage = new GameMessage
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = GameMessageType.CoinBoostBonus,
            Title = "CoinBoostBonus.Title",
            Text = "CoinBoostBonus.Description",
            Rewards = coinBoostBonus
        };

        CheckMessage(gameMessage);
    }

    public void NewAppOfTheDayBonusMessage(List<Reward> appOfTheDayBonus)
    {
        GameMessage gameMessage = new GameMessage
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = GameMessageType.AppOfTheDayReward,
            Title = "AppOfTheDayReward.Title",
            Rewards = appOfTheDayBonus
        };

        CheckMessage(gameMessage);
    }

    public void NewTaskSolvedMessage(Task task)
    {
        GameMessage gameMessage = new GameMessage()
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = GameMessageType.QuestTask,
            Task = task,
            Rewards = task.GetRewards(),
            Title = task.GetTitleKey(),
            Text = task.GetDescriptionKey()
        };

        CheckMessage(gameMessage);
    }

    /// <summary>
    /// EventTask has no duplicate rule and, unlike QuestTask, is blocked during the tutorial.
    /// </summary>
    public void NewEventTaskSolvedMessage(Task task)
    {
        GameMessage gameMessage = new GameMessage()
        {
            ExceptionTyp = ExceptionTyp.None,
            MessageType = GameMessageType.EventTask,
            Task = task,
            Rewards = task.GetRewards(),
            Title = task.GetTitleKey(),
            Text = task.GetDescriptionKey()
        };

        CheckMessage(gameMessage);
    }

    /// <summary>
    /// Only the two listed values are handled; any other throws ArgumentOutOfRangeException before
    /// anything is queued. Network allows one waiting message, so a second error of either kind is
    /// dropped while the first waits.
    /// </summary>
    public void NewNetworkException(NetworkException exception)
    {
        GameMessage gameMessage = new GameMessage();
        gameMessage.MessageType = GameMessageType.Network;
        gameMessage.ExceptionTyp = ExceptionTyp.None;

        switch (exception)
        {
            case NetworkException.NetworkNotEnabled:
                gameMessage.Title = "Network.NotEnabled.Title";
                gameMessage.Text = "Network.NotEnabled.Description";
                break;

            case NetworkException.NetworkDataError:
                gameMessage.Title = "Network.NetworkDataError.Title";
                gameMessage.Text = "Network.NetworkDataError.Description";
                break;

            default:
                throw new ArgumentOutOfRangeException("exception");
        }

        CheckMessage(gameMessage);
    }

    /// <summary>
    /// Title holds the string returned by Localization.Get while Text stays the key passed in; the
    /// other builders store keys in both. Help has no duplicate rule.
    /// </summary>
    public void ShowHelpMessage(string textKey)
    {
        GameMessage gameMessage = new GameMessage
        {
            MessageType = GameMessageType.Help,
            ExceptionTyp = ExceptionTyp.None,
            Title = Localization.Get("Help"), 
            Text = textKey
        };

        this.CheckMessage(gameMessage);
    }
	
	// Generic list function 
	public void NewException(GameMessageType exceptionTyp)
    {
		// Maps a message type to fixed title and text keys. FacebookPost and ImageSharedSuccessful
		// share keys but remain separate types for the duplicate check.
		string title;
		string text;
	    switch(exceptionTyp) 
		{
	    	case GameMessageType.GpsError:{
                title = "GPS.EnabledByUser.Title";
                text = "GPS.EnabledByUser.Description";}
				break;
			case GameMessageType.FacebookInvite:
            {
                title = "FB.Invite.Title";
                text = "FB.Invite.Description";	
			}
            break;
			
			case GameMessageType.FacebookLike:
            {
                title = "FB.Like.Title";
                text = "FB.Like.Description";	
			}
            break;

	        case GameMessageType.FacebookLogin:
	        {
	            title = "FB.Login.Title";
	            text = "FB.Login.Description";	
	        }
	        break;

	        case GameMessageType.FacebookError:
	        {
	            title = "FB.Picture.Error.Title";
	            text = "FB.Picture.Error.Description";	
	        }
	        break;

	        case GameMessageType.FacebookPost:
	        {
	            title = "FB.Picture.Success.Title";
	            text = "FB.Picture.Success.Description";	
	        }
	        break;
			
	        case GameMessageType.FacebookInviteError:
	        {
	            title = "FB.Invite.Error.Title";
	            text = "FB.Invite.Error.Description";
	        }
	        break;
			
	        case GameMessageType.ItemLocked:
	        {
	            title = "Exception.Title.Unlockneeded";
	            text = "Exception.Text.Unlockneeded";
	        }
	        break;
			
		    case GameMessageType.Illness: 
		    {
			    title = "Exception.Title.Illness";
			    text = "Exception.Text.Illness";				
		    }
		    break;		
			
		    case GameMessageType.Mood:
		    {
			    title = "Exception.Title.Mood";
			    text = "Exception.Text.Mood";
		    }
		    break;
			
		    case GameMessageType.Holiday:
		    {
			    title = "Exception.Title.Dailytask";
			    text = "Exception.Text.Dailytask";
		    }
		    break;

		    case GameMessageType.SaveImageSucceeded:
		    {
			    title = "Exception.SaveImageSucceeded.Title";
			    text = "Exception.SaveImageSucceeded.Text";
		    }
		    break;
			
		    case GameMessageType.SaveImageFailed:
		    {
			    title = "Exception.SaveImageFailed.Title";
			    text = "Exception.SaveImageFailed.Text";
		    }
		    break;
			
		    case GameMessageType.LoadError:
		    {
			    title = "Exception.LoadError.Title";
			    text = "Exception.LoadError.Text";
		    }
		    break;
			
		    case GameMessageType.FacebookEvent:
		    {
			    title = "Exception.FacebookEvent.Title";
			    text = "Exception.FacebookEvent.Text";
		    }
		    break;

		    case GameMessageType.AppOfTheDayDownloaded:
		    {
			    title = "Exception.AppOfTheDayDownloaded.Title";
			    text = "Exception.AppOfTheDayDownloaded.Text";
		    }
		    break;

		    case GameMessageType.SilentAchievement:
		    {
			    title = "Achievement.Message.Silent.Title";
			    text = "Achievement.Message.Silent.Description";
		    }
		    break;

		    case GameMessageType.ImageSharedSuccessful:
		    {
			    title = "FB.Picture.Success.Title";
			    text = "FB.Picture.Success.Description";
		    }
		    break;

		    case GameMessageType.InviteCodeShared:
		    {
			    title = "InviteCode.Invite.Title";
			    text = "InviteCode.Invite.ShareSuccessMessage";
		    }
		    break;

		    case GameMessageType.InviteCodeShareCanceled:
		    {
			    title = "InviteCode.Invite.Title";
			    text = "InviteCode.Invite.ShareFailMessage";
		    }
		    break;

            case GameMessageType.PurchaseRestoredCompleted:
            {
                title = "InAppShop.Restore.Message.Title";
                text = "InAppShop.Restore.Message.Success";
            }
		    break;

            case GameMessageType.PurchaseRestoredFailed:
            {
                title = "InAppShop.Restore.Message.Title";
                text = "InAppShop.Restore.Message.Failure";
            }
		    break;

		    // Types without a case end here: no message is built and the caller is not told beyond
		    // the log line.
		    default: 
		    {
			    DebugController.Log("GameMessageType " + exceptionTyp +  " not integrated yet");		
			    return;
		    }
		}			

		GameMessage gameMessage = new GameMessage
		{
			MessageType = exceptionTyp,
			ExceptionTyp = ExceptionTyp.None,
			Title = title,
			Text = text
		};
			
		this.CheckMessage(gameMessage);		
	}
	
	/// <summary>
	/// Removes every waiting message whose ExceptionTyp matches. Each builder in this class sets
	/// ExceptionTyp.None, so passing None clears every waiting message they created; the one on
	/// screen is unaffected.
	/// </summary>
	public void RemoveExceptionInList(ExceptionTyp exceptionTyp)
	{
		GameMessages.RemoveAll(gameMessage => gameMessage.ExceptionTyp == exceptionTyp);
	}
	
	/// <summary>
	/// Scans the waiting queue for a message of the same type, then applies that type's rule; true
	/// makes CheckMessage drop the new message.
	/// </summary>
	private bool ExceptionAllreadyInList(GameMessage gameMessage)
	{
        foreach (GameMessage currentGameMessage in GameMessages)
        {
            if (currentGameMessage.MessageType == gameMessage.MessageType)
            {
                switch (gameMessage.MessageType)
                {
                    // Achievement and QuestTask permit several waiting messages of their type,
                    // just not two for the same achievement or task ID.
                    case GameMessageType.Achievement:
                        if (currentGameMessage.Achievement == gameMessage.Achievement)
                        {
                            return true;
                        }
                        break;
                    case GameMessageType.QuestTask: //Quest Task Messages should be distinguished. So more than 1 QuestTask message can be allowed.
                        // Dereferences Task on both messages, so every QuestTask must carry one;
                        // NewTaskSolvedMessage sets it from its argument.
                        if (currentGameMessage.Task.GetTaskID() == gameMessage.Task.GetTaskID())
                        {
                            return true;
                        }
                        break;
                    // For these types any waiting message of the same type is enough to reject,
                    // regardless of content; a second Network error with different text is still
                    // dropped.
                    case GameMessageType.Illness:
                    case GameMessageType.Mood:
                    case GameMessageType.Holiday:
                    case GameMessageType.ItemLocked:
                    case GameMessageType.FacebookInvite:
                    case GameMessageType.FacebookLogin: //each following type should have maximum 1 of each in que List. 
                    case GameMessageType.FacebookLike:  //its better to block them.
                    case GameMessageType.FacebookError:
                    case GameMessageType.FacebookPost:
                    case GameMessageType.FacebookInviteError:
                    case GameMessageType.GpsError:
                    case GameMessageType.Network:
                    case GameMessageType.DailyReward:
                    case GameMessageType.SponsorReward:
                    case GameMessageType.VideoReward:
                    case GameMessageType.AppOfTheDayDownloaded:
                        return true;
                    // Unlisted types log a warning and the loop goes on, so they are never
                    // rejected; with three Help messages waiting, a fourth logs three warnings and
                    // is queued.
                    default:
                        DebugController.LogWarning("MessageTyp: " + gameMessage.MessageType + " not Checkable!");
                        break;
                }
            }
        }
		return false;
	}
	
	/// <summary>
	/// With an empty queue nothing happens and the flag stays raised. Lowering the flag before
	/// showing stops Update from popping another message next frame; only NextMessage or a newly
	/// accepted message raises it again.
	/// </summary>
	void DisplayGameMessage()
	{
		if(GameMessages.Count > 0)
		{
			MessageGUI.Instance.PanelMessage.SetActive(true);
			canDisplayNextMessage = false;
			GameMessage currentGameMessage = GameMessages[0];
		
			GameMessages.RemoveAt(0);

            if (MessageGUI.Instance != null)
            {
                MessageGUI.Instance.SetGameMessage(currentGameMessage);
            }
		}
	}
	
	/// <summary>
	/// Lets the next waiting message appear half a second after the call; if nothing calls it, the
	/// queue waits until another message is accepted.
	/// </summary>
	public void NextMessage()
	{
		//set message boolean after some time		
        this.Invoke("SetCanDisplayNext", 0.5f);
	}
	
	/// <summary>
	/// While any blocking UI is up, this polls itself every 0.5 s through Invoke and then raises
	/// the flag. Each call made while a retry is pending starts its own polling chain.
	/// </summary>
	private void SetCanDisplayNext()
	{
        //check if message ui is blocked
        if (CheckIfMessageIsBlocked())
        {
            this.canDisplayNextMessage = false;
            //just try again after a while
            this.Invoke("SetCanDisplayNext", 0.5f);
        }
		else {
            this.canDisplayNextMessage = true;
		}
	}
	
	/// <summary>
	/// Blocked while a GUIController panel is open, the GUI is prepared for a level-up, a
	/// timebreaker runs, the top buttons are not fully visible, minigames play or the weather
	/// notification panel is active. Each singleton is dereferenced unchecked, so all must exist
	/// before a message is accepted.
	/// </summary>
	private bool CheckIfMessageIsBlocked()
	{

        if (GUIController.Instance.IsAnyPanelOpen() ||
            GUIController.Instance.IsGuiPreparedForLevelUp() ||
            TimebreakerController.Instance.GetIsInTimebreaker() ||
            MenuAnimationHandler.Instance.TopButtonState != MenuAnimationHandler.TopButtonStates.Visible ||
            AnimationController.Instance.IsPlayingMinigames ||
            GUIController.Instance.WeatherNotificationInstance.IsWeatherNotificationPanelActive)
        {
            return true;
        }

        return false;
	}
}
