using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The script of the highscore GUI, updates itself via its delegates.
/// </summary>
public class HighScoreGUI : MonoBehaviour {
    //References to our private panels, that will get enabled/disables depending on our FB login status.
    public GameObject PanelNotLoggedInToFacebook;
    public GameObject PanelLoggedInToFacebook;
    public GameObject PanelMyScore;
    public GameObject PanelPlayerOne;
    public GameObject PanelPlayerTwo;
    //If we will want to disable the Crown functionality we need only to change this public bool variable to false.
    public bool showCrown = true;

    //Crown.
    public UISprite CrownFill;
    public UISprite Crown;

    //References to our private variable elements inside out GUI panels.
    public UILabel LabelMyScore;
    public UILabel LabelMyPlace;
    public UITexture TextureMy;
    public UILabel LabelScorePlayerOne;
    public UILabel LabelPlacePlayerOne;
    public UITexture TexturePlayerOne;
    public UILabel LabelScorePlayerTwo;
    public UILabel LabelPlacePlayerTwo;
    public UITexture TexturePlayerTwo;

    //Activ mini game. changes the crown and the the rest, but forget about the exit from one panel and entrance to new mini game panel.
    private MiniGame activeMiniGame = MiniGame.ClapHands;
    

    private int myScore;
    private int playerOneScore;
    private int playerTwoScore;


    //Our highscore delegate is getting registered after the invoke.
    public void UpdatePanelAfterInvoke()
    {
        ShowPanelsAfterInvoke(true);
    }


    //The adding of the delegete order is react bad. Under the old order we got no response if my time was the first in the row.
    public IEnumerator UpdateHighscoreInGameOverAfterPauseApp()
    {
        PanelNotLoggedInToFacebook.SetActive(false);
        PanelLoggedInToFacebook.SetActive(false);
        yield return new WaitForSeconds(0.3f);

        //No facebook friends means general panel.
        HighScoreController.OnMyHighScoreChanged -= OnMyHighScoreChanged;
        HighScoreController.OnMyHighScoreChanged += OnMyHighScoreChanged;      
        // Only the score handler is subscribed before this check, so a logged-out player gets
        // score updates but never the friends event.
        if (FacebookController.Instance.IsConnectedToFacebook)
        {
            PanelLoggedInToFacebook.SetActive(true);
            HighScoreController.OnFriendsHighScoreChanged -= OnFriendsHighScoreChanged;
            HighScoreController.OnFriendsHighScoreChanged += OnFriendsHighScoreChanged;
            // Subscriptions are added first so the update this call starts is already heard; any
            // earlier subscription is removed first, so each handler runs once per event.
            HighScoreController.Instance.UpdateHighScore(MiniGameController.Instance.ActualMiniGame);
            
        }
        else
        {
            PanelNotLoggedInToFacebook.SetActive(true);
            // Without friends the own-score panel is moved to the top slot, which is three pixels
            // below the first-place slot used when sorting.
            iTween.MoveTo(PanelMyScore, iTween.Hash("position", new Vector3(15, -140, 0), "isLocal", true, "easetype", iTween.EaseType.easeOutExpo, "time", 1.0));
        }
    }


    //Our highscore delegate is getting unregistered after the closing of the gameOver panel.
    public void UnregisterDelegatesAfterCloseGameOverPanel()
    {
        // Routes through OnDisable so the unsubscribe rules stay in one place, including skipping
        // the friends handler when not connected to Facebook.
        OnDisable();
    }


    //Our usual OnEnable method - we need to be sure that minigame panel is opened ONLY AFTER tutorial or first three minutes.
    private void OnEnable()
    {
        //This is here if we open the manual mini game panel and the game was paused.
        if (MiniGameController.Instance.PlayingMiniGame) {
            // While a mini game is running the panel shows that game's numbers; otherwise it falls
            // back to ClapHands.
            ResetGUI(MiniGameController.Instance.ActualMiniGame);
        } else {
            //We reset the clap panel otherwise.
            ResetGUI(MiniGame.ClapHands);
        }

        // Called with update false, so outside the tutorial this subscribes the score handlers
        // every time the object is enabled.
        ShowPanelsAfterInvoke();

        //Much more easier then registering getting unregistering each time.
        if (MiniGameController.Instance.PlayingMiniGame) {
            // Done after subscribing, so a score event raised by this call reaches the handlers
            // just added.
            HighScoreController.Instance.UpdateCachedHighScore(MiniGameController.Instance.ActualMiniGame);
        } else {
            //We need to reset for clap hands.
            HighScoreController.Instance.UpdateCachedHighScore(MiniGame.ClapHands);
        }
    }


    //Unregistering. Just to be sure.
    private void OnDisable()
    {
        HighScoreController.OnMyHighScoreChanged -= OnMyHighScoreChanged;

        if (FacebookController.Instance.IsConnectedToFacebook) {
            // If the Facebook state changed since enabling, the friends handler stays subscribed
            // and keeps being called on this object.
            HighScoreController.OnFriendsHighScoreChanged -= OnFriendsHighScoreChanged;
        }
    }


    //Show the correct panel or start the panel movement depending if we are loged in to FB.
    //We need a little bit additional logic here to choose the right panel to we are ending out tutorial.
    private void ShowPanelsAfterInvoke(bool update = false)
    {
        //Is we call this in the tutotial, every time. But there will be not case when someother panel will get triggered.
        if (FirstThreeMinutesController.Instance.IsInTutorial()) {
            // During the tutorial only the logged-out panel is shown and nothing is subscribed,
            // whatever the update flag says.
            PanelLoggedInToFacebook.SetActive(false);
            PanelNotLoggedInToFacebook.SetActive(true);
            return;
        }

        //This should only be called, when update is false
        if (!update) {
            PanelNotLoggedInToFacebook.SetActive(false);
            PanelLoggedInToFacebook.SetActive(false);

            //Registering my changed score, we need this here.
            HighScoreController.OnMyHighScoreChanged += OnMyHighScoreChanged;            

            if (FacebookController.Instance.IsConnectedToFacebook) {
                PanelLoggedInToFacebook.SetActive(true);

                //Registering delegate to update everything after completing.
                HighScoreController.OnFriendsHighScoreChanged += OnFriendsHighScoreChanged;
            } else
            {
                PanelNotLoggedInToFacebook.SetActive(true);
                iTween.MoveTo(PanelMyScore, iTween.Hash("position", new Vector3(15, -140, 0), "isLocal", true, "easetype", iTween.EaseType.easeOutExpo, "time", 1.0));
            }
        }        
    }


    //Reset crown.
    private void ResetCrown(MiniGame miniGame)
    {
        if (showCrown) {
            //Choose the right sprites.
            switch (HighScoreController.Instance.GetCurrentLevel(miniGame)) 
            {
                case HighScoreController.HighScoreLevel.Wood:
                    // A Wood level never reached yet shows a full Wood crown; once reached, the
                    // Bronze crown is shown as the next goal.
                    if (HighScoreController.Instance.GetNumberOfTimesCurrentLevelReached(miniGame) == 0) {
                        CrownFill.spriteName = "iconGameCrownWood_Filled";
                        Crown.spriteName = "iconGameCrownWood_Empty";
                    } else {                
                        CrownFill.spriteName = "iconGameCrownBronze_Filled";
                        Crown.spriteName = "iconGameCrownBronze_Empty";
                    }
                    break;
                // Each level shows the crown of the next level; Gold has none above it, so it
                // shows Gold again.
                case HighScoreController.HighScoreLevel.Bronze:
                    CrownFill.spriteName = "iconGameCrownSilver_Filled";
                    Crown.spriteName = "iconGameCrownSilver_Empty";
                    break;
                case HighScoreController.HighScoreLevel.Silver:
                    CrownFill.spriteName = "iconGameCrownGold_Filled";
                    Crown.spriteName = "iconGameCrownGold_Empty";
                    break;
                case HighScoreController.HighScoreLevel.Gold:
                    CrownFill.spriteName = "iconGameCrownGold_Filled";
                    Crown.spriteName = "iconGameCrownGold_Empty";
                    break;
            }

            // SetCrownFillAmount runs here, so callers that also call it after ResetCrown set the
            // fill twice.
            SetCrownFillAmount(miniGame);
        }
    }


    //Resetting of the visual GUI elements. GUI elements my not all be visible.
    private void ResetGUI(MiniGame miniGame = MiniGame.ClapHands)
    {
        ResetCrown(miniGame);

        //Our score and our place.
        LabelMyScore.text = HighScoreController.Instance.GetHighScore(miniGame).ToString();
        myScore = HighScoreController.Instance.GetHighScore(miniGame);
        LabelMyPlace.text = "1.";
        
        //Player One.
        LabelScorePlayerOne.text = "---";
        LabelScorePlayerTwo.text = "---";
        LabelPlacePlayerOne.text = "-.";
        LabelPlacePlayerTwo.text = "-.";
        // Placeholder pictures stay until a download finishes for the same active mini game.
        TexturePlayerOne.mainTexture = Resources.Load("Textures/UserPic") as Texture2D;

        //Player Two.
        TexturePlayerTwo.mainTexture = Resources.Load("Textures/UserPic") as Texture2D;

        playerOneScore = 0;
        playerTwoScore = 0;

        //Safety precausion, to avoid unwanted change of the pictures.
        StopCoroutine("DownloadSquareUserPicture");
    }


    //Setting the fill amount of the crown.
    private void SetCrownFillAmount(MiniGame miniGame)
    {        
        if (HighScoreController.Instance.GetCurrentLevel(miniGame) == HighScoreController.HighScoreLevel.Gold) {
            //We have reached Gold and need to change images.
            CrownFill.fillAmount = 1f;
        } else if (HighScoreController.Instance.GetCurrentLevel(miniGame) == HighScoreController.HighScoreLevel.Wood && HighScoreController.Instance.GetNumberOfTimesCurrentLevelReached(miniGame) == 0) {
            //We are at lowest level.
            CrownFill.fillAmount = 1f;
        } else {
            // Ten reaches fill the crown, e.g. 3 reaches gives a fill of 0.3; more than 10 gives a
            // value above 1.
            CrownFill.fillAmount = HighScoreController.Instance.GetNumberOfTimesCurrentLevelReached(miniGame) / 10f;
        }        
    }


    //Change my score and sort all visual elements.
    private void OnMyHighScoreChanged(MiniGame miniGame, int score)
    {
        activeMiniGame = miniGame;
        myScore = score;
        LabelMyScore.text = myScore.ToString();        
        // Sorting uses the friend scores cached from the last friends event, which are 0 after a
        // reset, so until then the player sorts as first.
        SortHighScoreList();

        if (showCrown) {
            ResetCrown(miniGame);
            SetCrownFillAmount(miniGame);
        }
    }


    //Our big method. Called when the friend highscore event fires. We have done all our calculations inside HighScoreController.
    private void OnFriendsHighScoreChanged(MiniGame miniGame, Dictionary<int, HighScoreController.FriendWithHighScore> userListHighScore)
    {
        //Do not fire twice on the same set of data.
        if (userListHighScore.ContainsKey(1)) {
            // Returns early only when both friends exist and their scores and place labels match
            // exactly; with a single friend it always redraws.
            if (playerOneScore == userListHighScore[1].Score && LabelPlacePlayerOne.text == userListHighScore[1].Place + ".") {
                if (userListHighScore.ContainsKey(2)) {
                    if (playerTwoScore == userListHighScore[2].Score && LabelPlacePlayerTwo.text == userListHighScore[2].Place + ".") {
                        return;
                    }
                }                
            }
        }
        
        
        //Reseting the other elements, the data is just the same.
        TexturePlayerOne.mainTexture = Resources.Load("Textures/UserPic") as Texture2D;
        TexturePlayerTwo.mainTexture = Resources.Load("Textures/UserPic") as Texture2D;


        //Safety precausion, to avoid unwanted change of the pictures.
        StopCoroutine("DownloadSquareUserPicture");

        activeMiniGame = miniGame;
        // Refreshes own score and crown before the friend scores are reset, so this call briefly
        // sorts against the old friend scores.
        OnMyHighScoreChanged(miniGame, HighScoreController.Instance.GetHighScore(miniGame));
        
        playerOneScore = 0;
        playerTwoScore = 0;

        //Our own picture. The only difference is, that we do not need to set the numbers, we already have set them.
        StartCoroutine(DownloadSquareUserPicture(Helpers.GetOnlineID(), 100, TextureMy, miniGame));


        //We got someone and someone is not me, the only thing that could work.
        if (userListHighScore.ContainsKey(1)) {
            playerOneScore = userListHighScore[1].Score;
            //We need to start picture downloading coroutine.
            StartCoroutine(DownloadSquareUserPicture(userListHighScore[1].FriendID, 100, TexturePlayerOne, miniGame));

            //////Setting the label and the place.
            LabelScorePlayerOne.text = userListHighScore[1].Score.ToString();
            LabelPlacePlayerOne.text = userListHighScore[1].Place + ".";
        } else {
            LabelScorePlayerOne.text = "---";
            LabelPlacePlayerOne.text = "-.";
        }

        //Obviously we need the player one, it we do not have him, we have nothing to compare against.
        if (userListHighScore.ContainsKey(2)) {
            playerTwoScore = userListHighScore[2].Score;
            //We need to start picture downloading coroutine.
            StartCoroutine(DownloadSquareUserPicture(userListHighScore[2].FriendID, 100, TexturePlayerTwo, miniGame));

            //////Setting the label and the place.
            LabelScorePlayerTwo.text = userListHighScore[2].Score.ToString();
            LabelPlacePlayerTwo.text = userListHighScore[2].Place + ".";
        } else {
            LabelScorePlayerTwo.text = "---";
            LabelPlacePlayerTwo.text = "-.";
        }


        //Setting our own place - simple math and asumptions.
        if (userListHighScore.ContainsKey(1)) {
            if (myScore >= playerOneScore && myScore >= playerTwoScore) {
                // The player's place is worked out from friend one's place, e.g. friend one in
                // place 4: ahead of both gives 3, between them gives 5, behind both gives 6.
                LabelMyPlace.text = (userListHighScore[1].Place - 1) + ".";
            } else if ((myScore >= playerOneScore && myScore < playerTwoScore) || (myScore < playerOneScore && myScore >= playerTwoScore)) {
                LabelMyPlace.text = (userListHighScore[1].Place + 1) + ".";
            } else {
                LabelMyPlace.text = (userListHighScore[1].Place + 2) + ".";
            }
        }

        // Sorts again because the friend scores were reset to 0 before the sort done by
        // OnMyHighScoreChanged.
        SortHighScoreList();
    }       


    //Sorting ourselfs in HighScore GUI list.
    private void SortHighScoreList()
    {
        if (myScore >= playerOneScore && myScore >= playerTwoScore) {
            //First - Me.
            if (PanelMyScore) {
                // Slot heights are about 137, 185 and 225 below the origin; the player's panel is
                // shifted 15 to the right of the friend panels.
                iTween.MoveTo(PanelMyScore, iTween.Hash("position", new Vector3(15, -137, 0), "isLocal", true, "easetype", iTween.EaseType.easeOutExpo, "time", 0.5));
            }                
            if (PanelPlayerOne) {
                iTween.MoveTo(PanelPlayerOne, iTween.Hash("position", new Vector3(0, -190, 0), "isLocal", true, "easetype", iTween.EaseType.easeOutExpo, "time", 0.5));
            }            
            if (PanelPlayerTwo) {
                iTween.MoveTo(PanelPlayerTwo, iTween.Hash("position", new Vector3(0, -235, 0), "isLocal", true, "easetype", iTween.EaseType.easeOutExpo, "time", 0.5));
            }
        } else if ((myScore >= playerOneScore && myScore < playerTwoScore) || (myScore < playerOneScore && myScore >= playerTwoScore)) {
            //Second - Me.
            if (PanelMyScore) {
                iTween.MoveTo(PanelMyScore, iTween.Hash("position", new Vector3(15, -185, 0), "isLocal", true, "easetype", iTween.EaseType.easeOutExpo, "time", 0.5));
            }
            if (PanelPlayerOne) {
                iTween.MoveTo(PanelPlayerOne,  iTween.Hash("position", new Vector3(0, -140, 0), "isLocal", true, "easetype", iTween.EaseType.easeOutExpo, "time", 0.5));
            }
            if (PanelPlayerTwo) {
                iTween.MoveTo(PanelPlayerTwo,  iTween.Hash("position", new Vector3(0, -235, 0), "isLocal", true, "easetype", iTween.EaseType.easeOutExpo, "time", 0.5));
            }
        } else {
            //Last - Me.
            if (PanelMyScore) {
                iTween.MoveTo(PanelMyScore, iTween.Hash("position", new Vector3(15, -225, 0), "isLocal", true, "easetype", iTween.EaseType.easeOutExpo, "time", 0.5));
            }
            if (PanelPlayerOne) {
                iTween.MoveTo(PanelPlayerOne,  iTween.Hash("position", new Vector3(0, -137, 0), "isLocal", true, "easetype", iTween.EaseType.easeOutExpo, "time", 0.5));
            }
            if (PanelPlayerTwo) {
                iTween.MoveTo(PanelPlayerTwo,  iTween.Hash("position", new Vector3(0, -182, 0), "isLocal", true, "easetype", iTween.EaseType.easeOutExpo, "time", 0.5));
            }
        }
    }


    //Take the texture render it to the texture.
    public void SetImage(byte[] bytes, UITexture userPicture)
    {
        if (bytes == null) {
            DebugController.LogWarning("Image bytes are null, can net set picture");
            return;
        }
        // LoadImage resizes the texture to the downloaded image, so 90 by 90 is only the starting
        // size.
        Texture2D unityTexture = new Texture2D(90, 90);
        unityTexture.LoadImage(bytes);
        userPicture.mainTexture = unityTexture;
    }


    //Our coroutine which download all pictures. Resistant against different mini games. We check there if we are on the same mini game.
    private IEnumerator DownloadSquareUserPicture(string userId, int squareSize, UITexture userPicture, MiniGame miniGame)
    {
        bool doWait = true;
        while (doWait) {
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                // Waits in one-second steps without limit until a network is reachable.
                yield return new WaitForSeconds(1f);
            } else {
                doWait = false;
            }
        }

        string url = "http://graph.facebook.com/" + userId + "/picture?width=" + squareSize + "&height=" + squareSize;
        WWW www = new WWW(url);
        yield return www;

        //Error handling.
        if (www.error != null) {
            DebugController.Log("WWW Error: " + www.error);
            yield break;
        }

        //Check if the picture is no longer needed.
        if (activeMiniGame != miniGame) {
            yield break;
        }

        SetImage(www.bytes, userPicture);
    }
}
