// The parts of the UI root and of the panels loaded by name that the tutorial, the dashboard and the social jobs
// reach: added to the prefabs that the other Prefabs files build.
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        static partial void RegisterSocial()
        {
            // BugReporter.Instance (the settings' report button) asks by the phone's native dialog and writes the report.
            ((GameObject)Resources.Load("Prefabs/GameController")).AddComponent<BugReporter>();
            // The frog crawls (Crawler: the tutorial's walks, which Walker hands to it while the tutorial runs).
            ((GameObject)Resources.Load("CharacterController")).GetComponentInChildren<FrogIk>(true).gameObject.AddComponent<Crawler>();
            var root = (GameObject)Resources.Load("Prefabs/UI Root v3.0");
            var tutorial = root.GetComponentInChildren<FirstThreeMinutesGuiController>(true);
            var menu = root.GetComponentInChildren<MenuAnimationHandler>(true);
            // The inventory's navigation bar (the tutorial scales it away and back, and points its finger at it) holds the
            // back button that closes the open menu (InfoBarButtons, the case Button_Back).
            tutorial.NavigationPanel.transform.SetParent(menu.InventoryPanel.transform, false);
            NamedButton<InfoBarButtons>(Child(tutorial.NavigationPanel, "Button_Back"), "Button_Back");
            // The inventory panel rests below the screen's lower edge: MenuAnimationHandler raises it by 320 to open it and lowers it there again.
            menu.InventoryPanel.transform.localPosition = new Vector3(0f, -560f, 0f);
            // A tap on the feedback bubble goes to the need's category (its onClick: FeedbackBubble.ActionGoToCategory).
            var bubble = root.GetComponentInChildren<FeedbackBubble>(true);
            bubble.BubblePanel.AddComponent<UIButton>().onClick.Add(new EventDelegate(bubble, "ActionGoToCategory"));
            Dashboard();
            Multimedia(root);
            // The update panels (ShowUpdateGUI; the forced one mutes the game) with their buttons; only the soft update's panel
            // closes, the forced one has the store's button alone.
            foreach (string name in new[] { "Panel_ForceUpdate", "Panel_ShowUpdate" })
            {
                var update = ((GameObject)Resources.Load("Prefabs/GUI/" + name)).AddComponent<ShowUpdateGUI>();
                update.ForceUpdate = name == "Panel_ForceUpdate";
                BindActions(update);
                if (update.ForceUpdate)
                    foreach (string button in new[] { "Button_Close", "Button_GoToMarketAndClose" })
                        UnityEngine.Object.DestroyImmediate(update.transform.Find(button).gameObject);
            }
            InviteFriends();
            FacebookConnect(menu.InventoryPanel);
            // An achievement's message flies its badge (AchievementTweenAnimation: its sprites, its trail and centre effects)
            // from the message into the achievements button.
            var messages = root.GetComponentInChildren<MessageAnimationController>(true);
            messages.AchievementTweenAnimationParent = messages.transform.parent.gameObject;
            messages.AchievementTweenAnimationPrefab = Prefab("AchievementTweenAnimation");
            WireAll(messages.AchievementTweenAnimationPrefab.AddComponent<AchievementTweenAnimation>());
            // The message's close button (messages that don't close by themselves wait for it); the message panel shows only
            // while MessageController displays a message.
            var messagePanel = root.GetComponentInChildren<MessageGUI>(true).PanelMessage;
            messagePanel.SetActive(false);
            var close = Child(messagePanel, "Button_CloseMessage");
            close.AddComponent<BoxCollider>();
            close.AddComponent<UIButton>().onClick.Add(new EventDelegate(messages, "StartAnimationToHideMessageByCloseClick"));
            // The tutorial's name panel: a tap selects its input, the keyboard's return names the frog.
            var namePanel = ((GameObject)Resources.Load("Prefabs/GUI/Panel_FirstThreeMinutesName")).GetComponent<FirstThreeMinutesNamePanel>();
            namePanel.FrognameInput.gameObject.AddComponent<BoxCollider>();
            // The input sits in the window's centre panel, which moves out of the screen once the frog is named.
            namePanel.GetComponent<TweenShopWindow>().PanelCenter = Child(namePanel.gameObject, "PanelCenter");
            namePanel.FrognameInput.transform.SetParent(namePanel.GetComponent<TweenShopWindow>().PanelCenter.transform, false);
            namePanel.FrognameInput.onSubmit.Add(new EventDelegate(namePanel, "SetFrogNameAndHideNamePanel")
                { parameters = new[] { new EventDelegate.Parameter(namePanel.FrognameInput, "value") } });
        }

        // The high score panels' Facebook connect button (DashboardButtons), in their part for players not connected: it signs in and
        // keeps the save game synced with the server (RecoverGameDataController's cloud store). The mini game's game-over panel
        // holds it as Button_FBConnectFromMinigame (MiniGameGameOverMenu shows it, dimmed, in the tutorial); the mini games'
        // inventory shows the selected game's high scores (FunInventoryGui), where Button_FBConnect closes the menu first.
        static void FacebookConnect(GameObject inventory)
        {
            var gameOver = ((GameObject)Resources.Load("Prefabs/GUI/Minigame_GameOver")).GetComponent<MiniGameGameOverMenu>();
            ConnectButton(gameOver.FacebookConnectButton, gameOver.HighscorePanel, "Button_FBConnectFromMinigame");
            var fun = inventory.AddComponent<FunInventoryGui>();
            fun.HighScorePanel = Child(inventory, "HighScorePanel");
            var highScores = fun.HighScorePanel.AddComponent<HighScoreGUI>();
            WireAll(highScores);
            ConnectButton(Child(highScores.PanelNotLoggedInToFacebook, "Button_FBConnect"), highScores, "Button_FBConnect");
            fun.HighScorePanel.SetActive(false);
        }

        static void ConnectButton(GameObject button, HighScoreGUI highScores, string name)
        {
            button.name = name;
            button.transform.SetParent(highScores.PanelNotLoggedInToFacebook.transform, false);
            button.AddComponent<BoxCollider>();
            button.AddComponent<DashboardButtons>();
        }

        // The invite panel (and the same view in the dashboard's social view, which it closes once a code is checked): its
        // two buttons (InviteCodeGui switches their colliders and labels) answer the taps, and the code input (a tap selects
        // it while a code is entered) passes its edits and the keyboard's return to the panel.
        static void InviteFriends()
        {
            var invite = ((GameObject)Resources.Load("Prefabs/GUI/Panel_InviteFriends")).GetComponent<InviteCodeGui>();
            foreach (string generated in new[] { "Button_LeftButtonClicked", "Button_RightButtonClicked", "Button_InputFieldSubmitted", "Button_InputFieldChanged" })
                UnityEngine.Object.DestroyImmediate(invite.transform.Find(generated).gameObject);
            InviteCode(invite);
        }

        static void InviteCode(InviteCodeGui invite)
        {
            invite.LeftButtonGo.AddComponent<UIButton>().onClick.Add(new EventDelegate(invite, "ActionLeftButtonClicked"));
            invite.RightButtonGo.AddComponent<UIButton>().onClick.Add(new EventDelegate(invite, "ActionRightButtonClicked"));
            var input = invite.InviteCodeInputGo.AddComponent<UIInput>();
            invite.InviteCodeInputGo.AddComponent<BoxCollider>();
            invite.InviteCodeLabel.transform.SetParent(invite.InviteCodeInputGo.transform, false);
            input.label = invite.InviteCodeLabel;
            input.onChange.Add(new EventDelegate(invite, "ActionInputFieldChanged"));
            input.onSubmit.Add(new EventDelegate(invite, "ActionInputFieldSubmitted"));
        }

        // The photo and video menu: the multimedia button opens it (MenuButtons' case Button_Main_MultimediaFeature), its
        // buttons go to MultimediaFeatureController (photo, video, media library, close); while a video is recorded
        // VideoRecordUI shows its recording bar with the stop button.
        static void Multimedia(GameObject root)
        {
            var selection = root.GetComponentInChildren<ScreenshotVideoGUIController>(true);
            selection.MultimediaMenuOpenButton.name = "Button_Main_MultimediaFeature";
            selection.MultimediaMenuOpenButton.AddComponent<MenuButtons>();
            var media = selection.gameObject.AddComponent<MultimediaFeatureController>();
            media.MediaLibraryButton = selection.MediaLibraryButton;
            media.VideoRecordButton = selection.StartRecordButton;
            foreach (var (button, action) in new[] { (selection.ScreenshotVideoCloseButton, "ActionCloseMediaMenu"),
                (selection.ScreenshotButton, "ActionPhotoFeatureButtonClicked"), (selection.StartRecordButton, "ActionVideoFeatureButtonClicked"),
                (selection.MediaLibraryButton, "ActionMediaLibraryButtonClicked") })
                button.AddComponent<UIButton>().onClick.Add(new EventDelegate(media, action));
            // Until the menu opens (ScreenshotVideoGUIController switches its buttons on and scales them up), they are off.
            foreach (GameObject button in new[] { selection.ScreenshotVideoCloseButton, selection.StartRecordButton, selection.ScreenshotButton,
                selection.MediaLibraryButton })
                button.SetActive(false);
            var recording = Child(selection.transform.parent.gameObject, "VideoRecordUI").AddComponent<VideoRecordUI>();
            WireAll(recording);
            recording.AnimationButtons = new VideoRecordButton[0];
            BindActions(recording);
            recording.transform.Find("Button_StopVideoRecord").SetParent(recording.AnchorBottomRecording.transform, false);
            recording.AnchorTopRecording.SetActive(false);
            recording.AnchorBottomRecording.SetActive(false);
        }

        // The dashboard's views (DashBoard adds them under Panels, whose widget they anchor to; its toggles open them): the
        // settings (sound and notification toggles, quality, 3D sensitivity, name, report), the credits scrolling and the
        // social view's Facebook button and invite view.
        static void Dashboard()
        {
            var dashboard = ((GameObject)Resources.Load("Prefabs/GUI/Panel_Dashboard_V2")).GetComponent<DashBoard>();

            dashboard.SettingsPref = Prefab("DashboardSettings");
            var settings = dashboard.SettingsPref.AddComponent<DashboardSettingsGui>();
            WireAll(settings);
            BindActions(settings);
            foreach (var (toggle, name, action) in new[] { (settings.SoundCheckbox, "Toggle_Sound", "ActionMute"),
                (settings.NotifyCheckbox, "Toggle_Notifications", "ActionSetNotifications") })
            {
                toggle.name = name;
                toggle.gameObject.AddComponent<BoxCollider>();
                toggle.onChange.Add(new EventDelegate(settings, action) { parameters = new[] { new EventDelegate.Parameter(toggle, "value") } });
            }

            dashboard.CreditsPref = Prefab("DashboardCredits");
            WireAll(dashboard.CreditsPref.AddComponent<DashboardCreditsGui>());
            WireAll(dashboard.CreditsPref.AddComponent<CreditsAnimationHandler>());
            Child(dashboard.CreditsPref.GetComponent<CreditsAnimationHandler>().CreditPanel, "Label").AddComponent<UILabel>().text = "Credits";

            dashboard.FacebookPref = Prefab("DashboardSocial");
            var social = dashboard.FacebookPref.AddComponent<DashboardSocialGui>();
            WireAll(social);
            social.FbButton.name = "Button_Facebook";
            social.FbButton.gameObject.AddComponent<BoxCollider>();
            social.FbButton.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(social, "ActionFacebook"));
            social.CrossSprite.atlas = Prefab("SocialAtlas").AddComponent<UIAtlas>();
            var invite = Child(dashboard.FacebookPref, "InviteCode").AddComponent<InviteCodeGui>();
            WireAll(invite);
            foreach (GameObject button in new[] { invite.LeftButtonGo, invite.RightButtonGo }) button.AddComponent<BoxCollider>();
            InviteCode(invite);
        }
    }
}
