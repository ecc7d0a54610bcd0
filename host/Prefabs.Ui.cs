// The prefab "Prefabs/UI Root v3.0": the game's UI root (NGUI root, its UI camera and panels) with the GUI
// singletons and the inspector fields that their handlers read without a null check.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        static partial void RegisterUi()
        {
            Resources.Register("Prefabs/UI Root v3.0", UiRoot());
        }

        // Where NGUI's UIAnchor holds an object at a side or corner of the screen: from the UI root's centre, in its units (its
        // activeHeight to the screen's height), across and up each -1, 0 or 1.
        internal static Vector3 ScreenAnchor(float across, float up)
        {
            float height = s_uiRoot.activeHeight;
            return new Vector3(across * height * Screen.width / Screen.height / 2f, up * height / 2f, 0f);
        }

        static UIRoot s_uiRoot;

        static GameObject UiRoot()
        {
            var root = Prefab("UI Root v3.0");
            s_uiRoot = root.AddComponent<UIRoot>();
            // Away from the scene, so that the scene camera's rays meet no UI collider (its own camera moves with it).
            root.transform.position = new Vector3(0f, -1000f, 0f);
            // UICamera.mainCamera and the widgets' screen maths look for the UI camera; GestureController.InitAwake
            // finds it by the tag "GUI Camera". It looks at the root's widgets orthographically, one unit a pixel of the
            // root's height, as NGUI's UI camera does.
            var camera = Child(root, "Camera");
            camera.tag = "GUI Camera";
            var uiCamera = camera.AddComponent<Camera>();
            uiCamera.orthographic = true;
            uiCamera.orthographicSize = root.GetComponent<UIRoot>().manualHeight / 2f;
            uiCamera.nearClipPlane = -10f;
            camera.AddComponent<UICamera>();
            // FrogInputHandler.InitAwake (and Ball) find "Gestures" by name and read its detectors and recognizers
            // without a null check; GestureController.InitAwake reads three of them from its own object.
            var gestures = Child(root, "Gestures");
            gestures.AddComponent<FingerGestures>();
            gestures.AddComponent<FingerDownDetector>();
            gestures.AddComponent<FingerMotionDetector>();
            gestures.AddComponent<FingerUpDetector>();
            gestures.AddComponent<LongPressRecognizer>();
            gestures.AddComponent<TapRecognizer>();
            gestures.AddComponent<DragRecognizer>();
            gestures.AddComponent<GestureController>();
            // The gestures on the frog, read from the same detectors and recognizers: a tap pokes it, a long press tickles
            // or pets it, a swipe across the body spins it.
            gestures.AddComponent<SwipeRecognizer>();
            gestures.AddComponent<PokeTheFrog>();
            gestures.AddComponent<TickleTheFrog>();
            gestures.AddComponent<SpinTheFrog>();
            // MainMenuController.Awake reads GameObject.FindGameObjectWithTag("BackgroundCamera").camera.
            var background = Child(root, "BackgroundCamera");
            background.tag = "BackgroundCamera";
            background.AddComponent<Camera>();
            // MainMenuController.SetBlur animates the background camera's BlurMobile (switched on for medium quality).
            background.AddComponent<BlurMobile>().enabled = false;
            var panel = Child(root, "Panel");
            panel.AddComponent<UIPanel>();
            // The scene rewards (CoinHandler, Karma, XpStar, HappyBallMiniHandler) find the panel their flying reward
            // is added to by the tag "TweenRewardPanel".
            Child(panel, "TweenRewardPanel").tag = "TweenRewardPanel";

            // GUIController.Instance is read by 119 files (panels, buttons, controllers); its methods read
            // every anchor and button field without a null check.
            var gui = panel.AddComponent<GUIController>();
            WireAll(gui, panel);
            // SceneRewardsController.ReduceCoinBundle/ReduceKarma punch the top counters' icons when a reward arrives.
            gui.CoinImage.AddComponent<TweenTopButtons>();
            gui.KarmaImage.AddComponent<TweenTopButtons>();
            // The evolution button counts down the frog's growth (EvolutionButton) and opens the skip panel.
            WireAll(gui.PanelEvolutionButton.AddComponent<EvolutionButton>());
            gui.PanelEvolutionButton.AddComponent<BoxCollider>();
            // Hidden until the code shows them: ShowCompleteGui and ShowTopInfoPanel give up while DarkBackground is
            // active; the buttons and tooltips are switched on by ShowAnchorTopButtons and SetTaskQuestToolTipp.
            foreach (GameObject hidden in new[] { gui.DarkBackground, gui.DarkOverlay.gameObject, gui.PanelTaskQuestButton,
                gui.PanelTaskQuestToolTippNew, gui.PanelTaskQuestToolTippContinue, gui.PanelTaskQuestToolTippDone,
                gui.FxTaskQuestNewShine, gui.PanelEvolutionButton, gui.PanelFreeTaskButton, gui.PanelPromoButton,
                gui.PanelLocalPromoButton, gui.CheatButton, gui.PanelMiniGameWheelOfFortune,
                gui.PanelSkipToy, gui.PanelCancelToy })
                hidden.SetActive(false);
            // The Debug build's cheat button (GUIController.InitAwake shows it when IsDebugEnabled) and the panel it opens.
            // CheatButtons tells its buttons apart by their GameObject names (the cases of its OnClick) and switches each
            // button's collider while GUIController locks the buttons.
            gui.CheatButton.name = "Button_Cheat";
            var cheatPanel = Child(panel, "CheatPanel");
            cheatPanel.SetActive(false);
            foreach (string name in new[] { "Btn_Close", "Btn_ClearSave", "Btn_Coins_Add", "Btn_Coins_Sub", "Btn_Karma_Add",
                "Btn_Karma_Sub", "Btn_Quest_Add", "Btn_Quest_Sub", "Btn_FrogAdult", "Btn_FrogBaby", "Btn_FrogKnirps", "Btn_LevelUp",
                "Btn_Level5", "Btn_Level10", "Btn_Level15", "Btn_Level25", "Btn_PromoNo", "Btn_PromoCoins", "Btn_PromoGems",
                "Btn_PromoChristmas", "Btn_PromoNikolaus", "Btn_SkipTutorial", "Btn_CSave1", "Btn_CSave2", "Btn_CLoad1",
                "Btn_CLoad2", "Btn_Timebreaker", "Btn_FreeTasks", "Btn_StartBoostGameTiming", "Btn_StartBoostGameSpeed",
                "Btn_UpgradeToHighestLevel" })
                Child(cheatPanel, name);
            foreach (GameObject button in new[] { gui.CheatButton }.Concat(cheatPanel.transform.Cast<Transform>().Select(t => t.gameObject)))
            {
                button.AddComponent<BoxCollider>();
                button.AddComponent<CheatButtons>().CheatPanel = cheatPanel;
            }
            // TaskCounterButton.Instance is read by MenuAnimationHandler when the quest button shows; it sits on that
            // button, so its Awake (TaskQuestController's tasks) runs when the button is first shown.
            WireAll(Child(gui.PanelTaskQuestButton, "TaskCounter").AddComponent<TaskCounterButton>());
            // AchievementButton.Instance is read by MyAchievement and AchievementTweenAnimation without a null check, so
            // the achievements button starts active (its Awake sets Instance); ShowAnchorTopButtons hides it later.
            WireAll(gui.PanelAchievementsButton.AddComponent<AchievementButton>());
            // UIHelper.Instance is read by 54 files for the screen maths of the widgets.
            panel.AddComponent<UIHelper>();
            // UiAtlasSource.Instance gives the atlases (sprite lists only: nothing is drawn) to the item and shop icons;
            // GUIController.SetActualTaskQuestIconDependingOnAtlas reads its quest icons' atlases.
            var atlases = panel.AddComponent<UiAtlasSource>();
            WireAll(atlases);
            gui.TaskQuestIconGameAtlas.atlas = atlases.GameUiAtlas;
            gui.TaskQuestIconItemAtlas.atlas = atlases.ItemAtlas;
            // StageGuiController.Instance (also StageGui.Instance) is read by GUIController, MainMenuController,
            // MenuAnimationHandler, FirstThreeMinutesGuiController and the stage buttons.
            WireAll(Child(panel, "StageGui").AddComponent<StageGuiController>());

            // MenuAnimationHandler.Instance is read by 44 files; Awake reads every panel and button position.
            // The top buttons it moves are GUIController's.
            var menu = Child(panel, "Menu").AddComponent<MenuAnimationHandler>();
            menu.PanelCoins = gui.PanelCoinButton;
            menu.PanelKarma = gui.PanelKarmaButton;
            menu.PanelFreeCredits = gui.FreeCreditsButton;
            menu.ButtonTaskQuest = gui.PanelTaskQuestButton;
            menu.ButtonFreeTask = gui.PanelFreeTaskButton;
            menu.ButtonScreenshotVideo = gui.PanelScreenshotButton;
            menu.ButtonPromo = gui.PanelPromoButton;
            menu.ButtonLocalPromo = gui.PanelLocalPromoButton;
            menu.ButtonAchievements = gui.PanelAchievementsButton;
            menu.ButtonEvolution = gui.PanelEvolutionButton;
            WireAll(menu);
            // MainMenuController.Instance is read by 27 files (the need menus and the inventory).
            var mainMenu = Child(panel, "MainMenu").AddComponent<MainMenuController>();
            WireAll(mainMenu);
            // CategoryIndicator.Update animates its sprites.
            WireAll(mainMenu.CategoryIndicator);
            // The need and customization buttons are the menu's panels, at the bottom with the inventory panel (GUIController
            // fades AnchorBottom, the tutorial switches it); the tutorial fades them and switches their colliders.
            foreach (GameObject bottom in new[] { menu.PanelNeedsFood, menu.PanelNeedsHygiene, menu.PanelNeedsFun, menu.PanelNeedsEnergy,
                menu.PanelCustomization, menu.InventoryPanel })
                bottom.transform.SetParent(gui.AnchorBottom.transform, false);
            MenuButton(menu.PanelNeedsFood, "Button_Food");
            MenuButton(menu.PanelNeedsHygiene, "Button_Hygiene");
            MenuButton(menu.PanelNeedsFun, "Button_Fun");
            MenuButton(menu.PanelNeedsEnergy, "Button_Energie");
            MenuButton(menu.PanelCustomization, "Button_Customization");
            // The need bars: each need button's bar (a filled sprite) follows NeedController's events, and the inventory's
            // category indicator shows the needs on sliders.
            NeedBar<FillSpriteIndicatorHunger>(menu.PanelNeedsFood);
            NeedBar<FillSpriteIndicatorHygiene>(menu.PanelNeedsHygiene);
            NeedBar<FillSpriteIndicatorFun>(menu.PanelNeedsFun);
            NeedBar<FillSpriteIndicatorEnergy>(menu.PanelNeedsEnergy);
            foreach (Type indicator in new[] { typeof(IndicatorHunger), typeof(IndicatorHygiene), typeof(IndicatorFun) })
            {
                var slider = Child(mainMenu.CategoryIndicator.gameObject, indicator.Name);
                slider.AddComponent<UISlider>();
                slider.AddComponent(indicator);
            }
            // A need button opens its pre-inventory: its buttons fan out above it (MenuAnimationHandler shows them and pops
            // their label panels), and a close button takes the need button's place (MainMenuController switches it with the
            // background button). Each script tells its buttons apart by their names.
            PreInventoryButton<HygieneButtons>(menu.ButtonHygieneSponge, "Button_HygieneSponge", gui.AnchorBottom.transform);
            PreInventoryButton<HygieneButtons>(menu.ButtonHygieneMedicine, "Button_HygieneMedicine", gui.AnchorBottom.transform);
            PreInventoryButton<HygieneButtons>(menu.ButtonHygienePotion, "Button_HygienePotion", gui.AnchorBottom.transform);
            PreInventoryButton<FunButtons>(menu.ButtonFunToys, "Button_FunToys", gui.AnchorBottom.transform);
            PreInventoryButton<FunButtons>(menu.ButtonFunMiniGames, "Button_FunMiniGames", gui.AnchorBottom.transform);
            PreInventoryButton<EnergyButtons>(menu.ButtonEnergyPotion, "Button_EnergyPotion", gui.AnchorBottom.transform);
            PreInventoryButton<EnergyButtons>(menu.ButtonEnergyShelter, "Button_EnergyShelter", gui.AnchorBottom.transform);
            PreInventoryButton<CustomizationButtons>(menu.ButtonCustomizationFrog, "Button_CustomizationFrog", gui.AnchorBottom.transform);
            PreInventoryButton<CustomizationButtons>(menu.ButtonCustomizationLevel, "Button_CustomizationLevel", gui.AnchorBottom.transform);
            PreInventoryButton<HygieneButtons>(mainMenu.HygieneCloseButton, "Button_CloseHygiene", menu.PanelNeedsHygiene.transform);
            PreInventoryButton<FunButtons>(mainMenu.FunCloseButton, "Button_CloseFun", menu.PanelNeedsFun.transform);
            PreInventoryButton<EnergyButtons>(mainMenu.EnergyCloseButton, "Button_EnergyClose", menu.PanelNeedsEnergy.transform);
            PreInventoryButton<CustomizationButtons>(mainMenu.CustomizationCloseButton, "Button_CloseCustomization", menu.PanelCustomization.transform);
            mainMenu.HygieneBackgroundButton.transform.SetParent(menu.PanelNeedsHygiene.transform, false);
            mainMenu.FunBackgroundButton.transform.SetParent(menu.PanelNeedsFun.transform, false);
            mainMenu.EnergyBackgroundButton.transform.SetParent(menu.PanelNeedsEnergy.transform, false);
            mainMenu.CustomizationBackgroundButton.transform.SetParent(menu.PanelCustomization.transform, false);
            // ItemInfoBar.Instance is read by EnvironmentCustomizationController without a null check; it shows the selected
            // item's buttons (the tutorial points its finger at the buy and use buttons), switching on those that the item
            // offers.
            var info = Child(menu.InventoryPanel, "ItemInfoBar").AddComponent<ItemInfoBar>();
            WireAll(info);
            foreach (GameObject button in new[] { info.BuyButton, info.UseButton, info.UnlockButton, info.ShopButton, info.LoginButton,
                info.RemoveButton, info.PromoBuyButton, info.UpgradeButton })
                button.SetActive(false);
            MenuButton(info.BuyButton, "Button_Buy");
            MenuButton(info.UseButton, "Button_Use");
            MenuButton(info.UnlockButton, "Button_Unlock");
            MenuButton(info.ShopButton, "Button_GoToShop");
            MenuButton(info.LoginButton, "Button_GoToFB");
            MenuButton(info.RemoveButton, "Button_Remove");
            MenuButton(info.PromoBuyButton, "Button_PromoBuy");
            MenuButton(info.UpgradeButton, "Button_Upgrade");

            // FirstThreeMinutesGuiController.Instance is read by the tutorial (17 files); Awake reads
            // TutorialExplanationPanel's UIPanel.
            // Its buttons are GUIController's and MenuAnimationHandler's; SetColliderForTopButtons reads the top
            // panels' BoxColliders.
            var tutorial = Child(panel, "Tutorial").AddComponent<FirstThreeMinutesGuiController>();
            tutorial.AnchorTop = gui.AnchorTop.gameObject;
            tutorial.AnchorButtom = gui.AnchorBottom.gameObject;
            tutorial.LevelPanel = gui.PanelLevelButton;
            tutorial.CoinPanel = gui.PanelCoinButton;
            tutorial.KarmaPanel = gui.PanelKarmaButton;
            tutorial.FreeCreditsButton = gui.FreeCreditsButton;
            foreach (GameObject button in new[] { gui.PanelLevelButton, gui.PanelCoinButton, gui.PanelKarmaButton, gui.FreeCreditsButton })
                button.AddComponent<BoxCollider>();
            tutorial.TaskQuestButton = gui.PanelTaskQuestButton;
            tutorial.ScreenshotVideoButton = gui.PanelScreenshotButton;
            tutorial.TaskQuestToolTippNew = gui.PanelTaskQuestToolTippNew;
            tutorial.TaskQuestToolTippDone = gui.PanelTaskQuestToolTippDone;
            tutorial.AchievementsButton = gui.PanelAchievementsButton;
            tutorial.FoodButton = menu.PanelNeedsFood;
            tutorial.HygineButton = menu.PanelNeedsHygiene;
            tutorial.FunButton = menu.PanelNeedsFun;
            tutorial.EnergyButton = menu.PanelNeedsEnergy;
            tutorial.CustomizationButton = menu.PanelCustomization;
            tutorial.SelectedItem = menu.SelectedItemGO;
            tutorial.BuyButton = info.BuyButton;
            tutorial.UseButton = info.UseButton;
            tutorial.SelectedItemBackground = menu.SelectedItemBackgroundGO;
            WireAll(tutorial);
            tutorial.TutorialExplanationPanel.AddComponent<UIPanel>();
            // ShowTutorialExplanationPanel calls its TutorialExplanationPanel.InitExplanationPanel, which writes the label.
            WireAll(tutorial.TutorialExplanationPanel.AddComponent<TutorialExplanationPanel>());
            // FingerAnimationController.Instance points the tutorial finger at the buttons (FirstThreeMinutesGuiController,
            // MenuAnimationHandler, FirstThreeMinutesController): it adds its finger and circle prefabs under ParentPanel and
            // reads their UISprite and UISpriteAnimation.
            var finger = Child(panel, "Fingers").AddComponent<FingerAnimationController>();
            finger.ParentPanel = panel;
            finger.FingerPrefab = FingerPrefab("Finger");
            finger.FingerPrefabWithTapSpriteAnimation = FingerPrefab("FingerWithTap");
            finger.FingerPrefabForGestures = FingerPrefab("FingerForGestures");
            finger.CyclePrefab = FingerPrefab("Cycle");
            finger.FingerSwipeEffect = Prefab("FingerSwipeEffect");
            // MinigameUiEffects.Instance shows the message bars of the mini games, the video recording and events.
            MinigameUiEffects(Child(panel, "MinigameUiEffects"));
            // MiniGameController.Update raises OnGameStartAnimation every game start; MG_GameStartHandler (subscribed in
            // Awake) counts GameStartCounter down and then calls StartMinigameAfterCounter.
            var startHandler = Child(panel, "GameStartHandler").AddComponent<MG_GameStartHandler>();
            startHandler.GameStartCounter = Child(startHandler.gameObject, "GameStartCounter").AddComponent<UILabel>();
            startHandler.GameStartCounter.gameObject.SetActive(false);
            // MinigameClapHandsGUI.Instance: MG3_Manager takes the tap colliders' MG3_TapTrigger and switches them on when the
            // game starts (they stay off before: a trigger's OnEnable takes MG3_Manager.Instance, its Update reads it).
            var clapHands = Child(panel, "MinigameClapHandsGUI").AddComponent<MinigameClapHandsGUI>();
            clapHands.TapColliderLeft = TapTrigger(clapHands.gameObject, "TapColliderLeft", 1, false);
            clapHands.TapColliderRight = TapTrigger(clapHands.gameObject, "TapColliderRight", -1, false);
            clapHands.TapColliderBad = TapTrigger(clapHands.gameObject, "TapColliderBad", 0, true);
            // MiniGameMemoryGUIHandler.Instance: the memory game adds its cards under it, laid out from the screen's lower-left
            // corner: Recenter moves it to the left edge, and it stands on the lower one.
            var memoryGui = Child(panel, "MiniGameMemoryGUI");
            memoryGui.transform.localPosition = ScreenAnchor(0f, -1f);
            memoryGui.AddComponent<MiniGameMemoryGUIHandler>();
            // MiniGameGui.Instance is read by MiniGameController and the games; Awake reads PointMultiplierContainer.
            WireAll(Child(panel, "MiniGameGui").AddComponent<MiniGameGui>());
            Inventory(menu.InventoryPanel);
            // ToyGUIController.Instance is read by GUIController and the toy panels (ToyGameButtons, ToySkipGui ...).
            // Its buttons carry ToyGameButtons, which tells them apart by their names; the fun of a finished play is thrown as
            // the scene rewards' fun balls.
            var toyGui = Child(panel, "ToyGui").AddComponent<ToyGUIController>();
            toyGui.HappyBallMiniPrefab = HappyBallMini();
            WireAll(toyGui);
            // They sit on the play panel, which shows while the frog plays with a toy.
            foreach (var (button, name) in new[] { (toyGui.ButtonClose, "Button_Close"), (toyGui.ButtonSkip, "Button_Skip"), (toyGui.ButtonOk, "Button_FinishOk") })
                NamedButton<ToyGameButtons>(button, name, toyGui.PanelToygamePlay.transform);
            toyGui.PanelToygamePlay.SetActive(false);
            toyGui.PanelToygameFunIndicator.SetActive(false);
            // Watermark.Instance and UniversalUiTimer.Instance are read by LipSync's video recording.
            WireAll(Child(panel, "Watermark").AddComponent<Watermark>());
            WireAll(Child(panel, "UniversalUiTimer").AddComponent<UniversalUiTimer>());
            // ScreenshotVideoGUIController.Instance: Awake reads its buttons' positions; GUIController.SetScreenshotVideoButton
            // and the selection switch the buttons' colliders. The stop button shows only while a video is recorded.
            var screenshotVideo = Child(panel, "ScreenshotVideo").AddComponent<ScreenshotVideoGUIController>();
            WireAll(screenshotVideo);
            foreach (GameObject button in new[] { screenshotVideo.MultimediaMenuOpenButton, screenshotVideo.ScreenshotVideoCloseButton,
                screenshotVideo.StartRecordButton, screenshotVideo.StopRecordButton, screenshotVideo.ScreenshotButton, screenshotVideo.MediaLibraryButton })
                button.AddComponent<BoxCollider>();
            screenshotVideo.StopRecordButton.SetActive(false);
            // CustomizationGuiController.Instance is read by GUIController and the customization menus.
            WireAll(Child(panel, "Customization").AddComponent<CustomizationGuiController>());
            // MessageGUI.Instance and MessageAnimationController.Instance show MessageController's messages.
            var message = Child(panel, "Message");
            WireAll(message.AddComponent<MessageGUI>());
            message.AddComponent<MessageAnimationController>();
            // TimebreakerUI.Instance: Awake reads timebreakerVideoSkipButton.
            WireAll(Child(panel, "Timebreaker").AddComponent<TimebreakerUI>());
            // ToyUi.Instance is read by GUIController and ToyController; while the frog plays with a toy it drops the fun
            // balls (the scene rewards' HappyBallMini).
            var toyUi = Child(panel, "ToyUi").AddComponent<ToyUi>();
            toyUi.HappyBallMiniPrefab = HappyBallMini();
            WireAll(toyUi);
            // Its game UI shows while the frog plays, with the close button until the fun is full and then the ok button.
            foreach (var (button, action) in new[] { (toyUi.ButtonClose, "ActionAbortPressed"), (toyUi.ButtonOk, "ActionOkPressed") })
            {
                button.transform.SetParent(toyUi.ToyGameUi.transform, false);
                button.AddComponent<BoxCollider>();
                button.AddComponent<UIButton>().onClick.Add(new EventDelegate(toyUi, action));
            }
            toyUi.ToyGameUi.SetActive(false);
            // FeedbackBubble.Awake reads BubblePanel's BoxCollider. SetFeedbackBubblePosition places the bubble in UI units
            // from the screen's lower-left corner, so it hangs under an anchor there (NGUI's UIAnchor, side BottomLeft).
            var bottomLeft = Child(panel, "AnchorBottomLeft");
            bottomLeft.transform.localPosition = ScreenAnchor(-1f, -1f);
            var bubble = Child(bottomLeft, "FeedbackBubble").AddComponent<FeedbackBubble>();
            WireAll(bubble);
            bubble.BubblePanel.AddComponent<BoxCollider>();
            // Hidden until InitBubble shows it: ShowBubble/HideBubble switch the bubble's own UIPanel and BubblePanel.
            bubble.gameObject.AddComponent<UIPanel>().enabled = false;
            bubble.BubblePanel.SetActive(false);
            return root;
        }

        // A button of a script that tells its buttons apart by their names (MenuButtons, the pre-inventory and toy buttons:
        // the cases of their OnClick), with the collider that GUIController's LockButtons switches; under the given parent.
        static T NamedButton<T>(GameObject button, string name, Transform parent = null) where T : Component
        {
            button.name = name;
            if (parent != null) button.transform.SetParent(parent, false);
            button.AddComponent<BoxCollider>();
            return button.AddComponent<T>();
        }

        static void MenuButton(GameObject button, string name) { NamedButton<MenuButtons>(button, name); }

        // A need bar: the script's FillSprite is filled by the need's value.
        static void NeedBar<T>(GameObject panel) where T : MonoBehaviour
        {
            var bar = Child(panel, "NeedBar");
            bar.AddComponent<UISprite>();
            WireAll(bar.AddComponent<T>());
            bar.transform.Find("FillSprite").GetComponent<UISprite>().type = UIBasicSprite.Type.Filled;
        }

        // A pre-inventory button (or a close button) of a need, hidden until the menu shows it: its label panel pops open
        // with its label.
        static void PreInventoryButton<T>(GameObject button, string name, Transform parent) where T : MonoBehaviour
        {
            WireAll(NamedButton<T>(button, name, parent));
            foreach (PreInventoryAnimation labelPanel in button.GetComponentsInChildren<PreInventoryAnimation>(true))
                Child(labelPanel.gameObject, "Label").AddComponent<UILabel>();
            button.SetActive(false);
        }

        // Inventory.Instance is read by the menus and ItemInfoBar; OnEnable subscribes to its scroll view. InitInventory adds an
        // InventoryItemPrefab per item to the grid InventoryItems under the scroll view; the grid's UICenterOnChild picks the
        // item that the buttons act on, and each item's MyDragDropItem registers with it.
        static void Inventory(GameObject panel)
        {
            var inventory = Child(panel, "Inventory").AddComponent<Inventory>();
            inventory.InventoryScrollPanel = Child(inventory.gameObject, "InventoryScrollPanel").AddComponent<UIPanel>();
            inventory.ScrollView = inventory.InventoryScrollPanel.gameObject.AddComponent<UIScrollView>();
            inventory.InventoryItems = Child(inventory.InventoryScrollPanel.gameObject, "InventoryItems").AddComponent<UIGrid>();
            inventory.WrapContent = inventory.InventoryItems.gameObject.AddComponent<UIWrapContent>();
            inventory.CenterOnChild = inventory.InventoryItems.gameObject.AddComponent<UICenterOnChild>();
            // InventoryItem switches its collider; its MyDragDropItem (the part that is dragged onto the frog) sits under
            // Offset, with the item as its Container, and fades its sprite while a sponge is used.
            var item = Prefab("InventoryItem");
            item.AddComponent<BoxCollider>();
            item.AddComponent<UICenterOnClick>();   // a tap on an item selects it
            var itemScript = item.AddComponent<InventoryItem>();
            itemScript.Offset = Child(item, "Offset");
            var drag = Child(itemScript.Offset, "DragItem");
            drag.AddComponent<UISprite>();
            drag.AddComponent<BoxCollider>();
            itemScript.MyDragDropItem = drag.AddComponent<MyDragDropItem>();
            itemScript.MyDragDropItem.Container = item;
            // MoveItemToFrog flies a copy of MoveItemPrefab, showing the item's icon, from the button to the frog's head.
            itemScript.MoveItemPrefab = Prefab("MoveItem");
            Child(itemScript.MoveItemPrefab, "Icon").AddComponent<UISprite>();
            WireAll(itemScript);
            inventory.InventoryItemPrefab = item;
            WireAll(inventory);
        }

        // MinigameUiEffects.Instance shows the mini games' overlay messages, message bars, point effects and the second
        // chance offer; its Show methods read these children's labels and sprites with GetComponent.
        static void MinigameUiEffects(GameObject go)
        {
            var effects = go.AddComponent<MinigameUiEffects>();
            WireAll(effects);
            foreach (GameObject label in new[] { effects.CenterOverlayLabel, effects.Center2LineOverlayLabelTitle, effects.Center2LineOverlayLabelText,
                effects.MessageBarContentLabel, effects.MessageBarLabel, effects.MessageBarLabelBig })
                label.AddComponent<UILabel>();
            foreach (GameObject sprite in new[] { effects.CenterOverlayContentSprite, effects.Center2LineOverlayContentSprite,
                effects.CenterOverlayBackground, effects.MessageBarBackground, effects.MessageBarContentSprite })
                sprite.AddComponent<UISprite>();
            effects.MessageBarContentContainer.AddComponent<UIWidget>();
            // ShowMessageBar centres the bar's row by MinigameUiRecenterMessageBar on MessageBarRight.
            var recenter = effects.MessageBarRight.AddComponent<MinigameUiRecenterMessageBar>();
            recenter.Table = effects.MessageBarRight.AddComponent<UITable>();
            recenter.ContentWidget = effects.MessageBarContentContainer.GetComponent<UIWidget>();
            recenter.ContentLabel = effects.MessageBarContentLabel.GetComponent<UILabel>();
            recenter.MessageLabel = effects.MessageBarLabel.GetComponent<UILabel>();
            recenter.MessageLabelBig = effects.MessageBarLabelBig.GetComponent<UILabel>();
            // The second chance offer: Init writes its title, price and timer.
            WireAll(effects.MinigameSecondChance);
            BindActions(effects.MinigameSecondChance);
            // The effect prefabs added to ItemEffectLayer: the point sprite and warnings read their UISprite/ParticleSystem,
            // the point chain its MinigameUiEffectPointChain.
            // The pooled popups (GetCachedItemEffectPoint): a UIWidget whose alpha they fade, and their labels/sprite.
            var points = Prefab("MinigameUiEffectScreenPoint");
            points.AddComponent<UIWidget>();
            points.AddComponent<MinigameUiEffectPoints>().Amount = Child(points, "Amount").AddComponent<UILabel>();
            effects.MinigameUiEffectScreenPoint = points;
            var chain = Prefab("MinigameUiEffectPointChain");
            chain.AddComponent<UIWidget>();
            var chainEffect = chain.AddComponent<MinigameUiEffectPointChain>();
            chainEffect.Amount = Child(chain, "Amount").AddComponent<UILabel>();
            chainEffect.Multiplier = Child(chain, "Multiplier").AddComponent<UILabel>();
            effects.MinigameUiEffectPointChain = chain;
            var rise = Prefab("MinigameUiEffectItemRise");
            rise.AddComponent<UIWidget>();
            var riseEffect = rise.AddComponent<MinigameUiItemRise>();
            riseEffect.Label = Child(rise, "Label");
            riseEffect.Label.AddComponent<UILabel>();
            riseEffect.Sprite = Child(rise, "Sprite");
            riseEffect.Sprite.AddComponent<UISprite>();
            effects.MinigameUiEffectItemRise = rise;
            effects.MinigameUiEffectPointSprite = Prefab("MinigameUiEffectPointSprite");
            effects.MinigameUiEffectPointSprite.AddComponent<UISprite>();
            effects.MinigameUiEffectRedWarning = Prefab("MinigameUiEffectRedWarning");
            effects.MinigameUiEffectRedWarning.AddComponent<ParticleSystem>();
            effects.MinigameUiEffectYellowWarning = Prefab("MinigameUiEffectYellowWarning");
            effects.MinigameUiEffectYellowWarning.AddComponent<ParticleSystem>();
        }

        // A clap hands tap collider: MG3_TapTrigger switches its BoxCollider; Direction -1 is the right hand.
        static GameObject TapTrigger(GameObject parent, string name, int direction, bool miss)
        {
            var go = Child(parent, name);
            go.AddComponent<BoxCollider>();
            var trigger = go.AddComponent<MG3_TapTrigger>();
            trigger.Direction = direction;
            trigger.IsMissCollider = miss;
            go.SetActive(false);
            return go;
        }

        // A finger (or circle) prefab of FingerAnimationController: a sprite with its sprite animation.
        static GameObject FingerPrefab(string name)
        {
            var finger = Prefab(name);
            var sprite = Child(finger, "Sprite");
            sprite.AddComponent<UISprite>();
            sprite.AddComponent<UISpriteAnimation>();
            return finger;
        }

        // Gives each null inspector field (public or [SerializeField]) of the component that holds a GameObject, a Transform or a component a
        // child of that name (with that component), under the given parent or the component's own object.
        static void WireAll(Component owner, GameObject parent = null)
        {
            parent = parent ?? owner.gameObject;
            foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (field.DeclaringType != owner.GetType() || field.GetValue(owner) as UnityEngine.Object != null) continue;
                if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                Type type = field.FieldType;
                if (type == typeof(GameObject)) field.SetValue(owner, Child(parent, field.Name));
                else if (type == typeof(Transform)) field.SetValue(owner, Child(parent, field.Name).transform);
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) field.SetValue(owner, Child(parent, field.Name).AddComponent(type));
            }
        }
    }
}
