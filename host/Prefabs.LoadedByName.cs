// The other assets the game loads by name with Resources.Load (fun previews, boost mode effects, bubbles, the
// wheel of fortune, the GUI panels, the screenshot camera, sponges, road map items, textures and sounds), and the
// inspector prefabs of the game controllers that Prefabs.Game.cs leaves empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        static partial void RegisterLoadedByName() { LoadedByName.Register(); }

        // The builders, in their own class so that their names don't meet the other parts' builders.
        static class LoadedByName
        {
            internal static void Register()
            {
                RegisterFunPreviews();
                RegisterBoostMode();
                // Bundle.Open instantiates the opening effect when it is there.
                Resources.Register("Prefabs/FX/Bundle_open_fx", Fx("Bundle_open_fx"));
                RegisterEventBirds();
                // BonusBoostModeMiniGameBallon throws good and bad bubbles and reads their BonusBoostBubbleHandler.
                Resources.Register("Prefabs/Ballon", BoostBubble("Ballon"));
                Resources.Register("Prefabs/BadBonusBubble", BoostBubble("BadBonusBubble"));
                // DailyBonusController.GiveDailyBonus instantiates the wheel.
                Resources.Register("Prefabs/WheelOfFortune", WheelOfFortune());
                // RoadMapStar.ShowFeaturedItem adds the level's featured item when there is one (levels 0..4).
                for (int level = 0; level <= 4; level++)
                    Resources.Register("Prefabs/RoadMap/FeaturedItemLevel" + level, Prefab("FeaturedItemLevel" + level));
                // MyDragDropItem loads the sponge of the sponge item (11001 in Items.xml) and instantiates it on the first press.
                Resources.Register("Prefabs/SpongeItems/Sponge_11001", Sponge("Sponge_11001"));
                Resources.Register("Prefabs/Camera_Screenshot", CameraScreenshot());
                RegisterGuiPanels();
                // WeatherClothProtectionTimerGUI adds the illness icon that flies to the hygiene button.
                var illnessTween = Prefab("IllnessTweenAnimationPrefab");
                WireAll(illnessTween.AddComponent<IllnessTweenAnimation>());
                Resources.Register("Prefabs/GUI/IllnessTweenAnimationPrefab", illnessTween);
                RegisterTextures();
                RegisterSounds();
                SetControllerPrefabs();
            }

            // MiniGameInventoryPreview.SetFunPrefab and ApplyScreenshot.PlaceToyPreview instantiate the fun menu's models
            // (ApplyScreenshot freezes their animators) and the padlock of a locked item.
            static void RegisterFunPreviews()
            {
                string[] names = { "Hands_Menue_Pref", "Worm_Menue_Pref", "Memory_Menu_Pref", "Skateboard_Menue_Pref", "JumpRope_Menue_Pref",
                    "Soccer_Menue_Pref", "RememberIt_Menue_Pref", "Cloud_Menu_Pref", "Ball_Menue_Pref", "Rattle_Menue_Pref",
                    "Pacifier_Menue_Pref", "Bricks_Menue_Pref", "Teddy_Menue_Pref", "Computer_Menue_Pref", "Padlock_Pref" };
                foreach (string name in names)
                    Resources.Register("Prefabs/FunPreview/" + name, Prefab(name));
            }

            // BonusBoostController shows the indicator and fireworks, BonusBoostModeMiniGameCharge and
            // FirstThreeMinutesController the charge steps (restarting or stopping their particle systems),
            // BonusBoostMiniGameChargeIndicator the tap sparkles.
            static void RegisterBoostMode()
            {
                string[] names = { "BoostModeIndicator", "FireworkIntro", "Firework", "BoostmodeChallengeAnimation_01_fx",
                    "BoostmodeChallengeAnimation_02_fx", "BoostmodeChallengeAnimation_03_fx", "BoostmodeChallengeAnimation_04_fx",
                    "BoostmodeChallengeAnimation_Jump_fx", "BoostmodeChallengeAnimation_NextStep_fx", "BoostmodusSparkleTapGreen_fx",
                    "BoostmodusSparkleTapOrange_fx", "BoostmodusSparkleTapRed_fx" };
                foreach (string name in names)
                    Resources.Register("Prefabs/BoostMode/" + name, Fx(name));
            }

            // An effect: a particle system.
            static GameObject Fx(string name)
            {
                var go = Prefab(name);
                go.AddComponent<ParticleSystem>();
                return go;
            }

            // EventController shows the Holi event's intro bird (HoliBird: tapped away through its collider) and the
            // screenshot bird, whose child Animator it triggers.
            static void RegisterEventBirds()
            {
                var bird = Prefab("Holi_Event_Bird");
                bird.AddComponent<BoxCollider>();
                bird.AddComponent<HoliBird>();
                Resources.Register("Prefabs/Characters/Holi_Event_Bird", bird);
                var screenshotBird = Prefab("Holi_Event_Screenshot_Bird");
                Child(screenshotBird, "Bird").AddComponent<Animator>();
                Resources.Register("Prefabs/Characters/Holi_Event_Screenshot_Bird", screenshotBird);
            }

            // BonusBoostBubbleHandler.Init pushes the Rigidbody, the tap is tested against the BoxCollider.
            static GameObject BoostBubble(string name)
            {
                var go = Prefab(name);
                go.AddComponent<Rigidbody>();
                go.AddComponent<BoxCollider>();
                go.AddComponent<BonusBoostBubbleHandler>().TweenRewardPrefab = TweenReward();
                return go;
            }

            // WheelOfFortune (found by the tag "WheelOfFortune"): OnEnable scales Wheel and WheelComplete, instantiates
            // AppearDisapperFx, reads the wheel's Rigidbody and adds FingerAnimationPrefab (UISprite, UISpriteAnimation);
            // CheckField measures Fields against StopperTransform. The nose and the nails read the wheel's WheelOfFortune.
            static GameObject WheelOfFortune()
            {
                var go = Prefab("WheelOfFortune");
                go.tag = "WheelOfFortune";
                // The wheel turns in place: no gravity.
                go.AddComponent<Rigidbody>().useGravity = false;
                var wheel = go.AddComponent<global::WheelOfFortune>();
                wheel.WheelComplete = Child(go, "WheelComplete");
                wheel.Tree = Child(wheel.WheelComplete, "Tree");
                wheel.Wheel = Child(wheel.WheelComplete, "Wheel");
                wheel.Wheel.AddComponent<BoxCollider>().isTrigger = true; // the wheel the finger swipes (Update reads any finger)
                wheel.StopperTransform = Child(wheel.WheelComplete, "Stopper").transform;
                wheel.WheelCenter = Child(wheel.Wheel, "WheelCenter").transform;
                wheel.Fields = new List<GameObject>();
                for (int i = 0; i < 6; i++) wheel.Fields.Add(Child(wheel.Wheel, "Field" + i));
                wheel.NoseController = Child(wheel.WheelComplete, "Nose").AddComponent<WheelOfFortuneNoseController>();
                wheel.NoseController.Wheel = go;
                var nail = Child(wheel.Wheel, "Nail0").AddComponent<WheelOfFortuneNail>();
                nail.Wheel = go;
                nail.NoseTransform = wheel.NoseController.transform;
                nail.DummyObject = Child(nail.gameObject, "DummyObject");
                nail.AudioClipHitNail = new List<string> { "fx_wheel_nail" };
                wheel.AppearDisapperFx = Fx("WheelAppearFx");
                var finger = Prefab("WheelFinger");
                finger.AddComponent<UISprite>();
                finger.AddComponent<UISpriteAnimation>();
                wheel.FingerAnimationPrefab = finger;
                return go;
            }

            // Sponge: Awake takes GestureController's DragRecognizer, Start picks the "Bubble Effect" and "Foam Effect"
            // particle systems and the collider in its children.
            // Its collider is tagged "Sponge" (CheckSpongeTap); it is dragged from the moment it comes out of the inventory, and
            // each finger drag then moves it over the frog.
            static GameObject Sponge(string name)
            {
                var go = Prefab(name);
                go.tag = "Sponge";
                go.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
                Child(go, "Bubble Effect").AddComponent<ParticleSystem>();
                Child(go, "Foam Effect").AddComponent<ParticleSystem>();
                go.AddComponent<global::Sponge>().DragOnAwakeOn = true;
                return go;
            }

            // ScreenshotTaker, ApplyScreenshot and FirstThreeMinutesScreenshot: the root camera's target texture is the
            // shot; ScreenshotCamera.OnEnable gives its three cameras a render texture, the takers toggle the anchors and
            // BlurMobile and write Points (whose parent they hide) and Description.
            static GameObject CameraScreenshot()
            {
                var go = Prefab("Camera_Screenshot");
                var shot = go.AddComponent<ScreenshotCamera>();
                shot.screenshotCamera = go.AddComponent<Camera>();
                shot.screenshotBackground = Child(go, "CameraBackground").AddComponent<Camera>();
                shot.screenshotGUI = Child(go, "CameraGUI").AddComponent<Camera>();
                shot.BlurMobile = go.AddComponent<BlurMobile>();
                shot.AnchorTopLeft = Child(shot.screenshotGUI.gameObject, "AnchorTopLeft");
                shot.AnchorTopRight = Child(shot.screenshotGUI.gameObject, "AnchorTopRight");
                shot.AnchorBottom = Child(shot.screenshotGUI.gameObject, "AnchorBottom");
                shot.Points = Child(Child(shot.AnchorTopRight, "PointsPanel"), "Points").AddComponent<UILabel>();
                shot.Description = Child(shot.AnchorTopLeft, "Description").AddComponent<UILabel>();
                return go;
            }

            // The panels GUIController opens with GetPrefabFromResources: each has its UIPanel, the tween that
            // GUIController closes it with, and the script that runs it (found from the script that closes it).
            static void RegisterGuiPanels()
            {
                // SaveController.LoadGameData opens the change log (GUIController.OpenChangeLogPanel) on the first start after
                // a new bundle version, once the tutorial is done; ChangeLogGui writes its title label.
                GuiPanel("Panel_ChangeLog", true, typeof(ChangeLogGui));
                GuiPanel("Panel_Exit", true, typeof(ExitFeedbackGui));
                GuiPanel("Panel_EnableMicrophone", true, typeof(EnableMicrophoneGui));
                GuiPanel("Panel_ReenableMicrophone", true, typeof(ReenableMicrophoneGui));
                GuiPanel("Panel_SkipEvolution", true, typeof(EvolutionGui));
                GuiPanel("Panel_TaskQuestStart", true, typeof(TaskStartPanel));
                // TweenDialogWindow reads TweenTaskQuestPanelManager on a QuestGUI panel.
                var quest = GuiPanel("Panel_TaskQuest", true, typeof(QuestGUI), typeof(TweenTaskQuestPanelManager)).GetComponent<QuestGUI>();
                // QuestGUI.CreateView fills its three task panels (TaskGUI: SetTaskGui switches the skip button's collider);
                // they are TweenTaskQuestPanelManager's three quest panels, whose backgrounds (UISprite) it scales.
                var questTween = quest.GetComponent<TweenTaskQuestPanelManager>();
                var handlers = new[] { questTween.QuestPanel1, questTween.QuestPanel2, questTween.QuestPanel3 };
                quest.TaskPanels = new GameObject[3];
                for (int i = 0; i < 3; i++)
                {
                    handlers[i].Background.gameObject.AddComponent<UISprite>();
                    handlers[i].TaskToGoBackground.gameObject.AddComponent<UISprite>(); // the go button's background, greyed out under the ribbon
                    quest.TaskPanels[i] = handlers[i].gameObject;
                    var task = quest.TaskPanels[i].AddComponent<TaskGUI>();
                    WireDeep(task, 1);
                    UnityEngine.Object.DestroyImmediate(task.SkipButton); // the skip button is the row's Button_SkipTask
                    task.SkipButton = task.transform.Find("Button_SkipTask").gameObject;
                    task.PanelButtonToGo.AddComponent<BoxCollider>(); // the go button's collider and tween
                    task.PanelButtonToGo.AddComponent<TweenBuyButton>();
                }
                GuiPanel("Panel_TaskQuestEnd", true, typeof(TaskEndPanel));
                GuiPanel("Panel_LocalOffer", true);
                GuiPanel("Panel_Achievements", true);
                GuiPanel("Panel_CrownCompleted", true, typeof(CrownCompletedPanel));
                // FreeCreditsGui adds its package prefabs to the grid and initialises their FreeCreditsPackageGui.
                var freeCredits = GuiPanel("Panel_FreeCredits", true, typeof(FreeCreditsGui)).GetComponent<FreeCreditsGui>();
                freeCredits.DailyBonusPackage = CreditsPackage("DailyBonusPackage");
                freeCredits.FacebookLikePackage = CreditsPackage("FacebookLikePackage");
                freeCredits.FacebookConnectPackage = CreditsPackage("FacebookConnectPackage");
                freeCredits.FacebookInvitePackage = CreditsPackage("FacebookInvitePackage");
                freeCredits.AppOfTheDayPackage = CreditsPackage("AppOfTheDayPackage");
                freeCredits.SponsorPayPackage = CreditsPackage("SponsorPayPackage");
                freeCredits.RewardedVideoPackage = CreditsPackage("RewardedVideoPackage");
                // InviteCodeGui switches its two buttons' colliders.
                var invite = GuiPanel("Panel_InviteFriends", true, typeof(InviteCodeGui)).GetComponent<InviteCodeGui>();
                invite.LeftButtonGo.AddComponent<BoxCollider>();
                invite.RightButtonGo.AddComponent<BoxCollider>();
                GuiPanel("Panel_SponsorPayOfferwall", true);
                // OpenRoadMapPanel reads DashBoard.
                // DashBoard's buttons sit in ButtonGrid (each with a BoxCollider), the bottom bar under AnchorBottom at the
                // screen's lower left: CreateView gives each a cell of a fifth of the screen's width, laid out from the first
                // cell's centre. The road map view (RoadMap: its way's material fades in) is added from RoadMapPref.
                var dashboard = GuiPanel("Panel_Dashboard_V2", true, typeof(DashBoard)).GetComponent<DashBoard>();
                dashboard.AnchorBottom.transform.localPosition = ScreenAnchor(-1f, -1f);
                dashboard.ButtonGrid.transform.SetParent(dashboard.AnchorBottom.transform, false);
                dashboard.ButtonGrid.transform.localPosition = new Vector3(Screen.width / 10f, 50f, 0f);
                foreach (var button in new Component[] { dashboard.StartRoadMapButton, dashboard.StartSocialButton, dashboard.StartSettingsButton, dashboard.StartCreditsButton, dashboard.StartWeatherButton })
                {
                    button.transform.SetParent(dashboard.ButtonGrid.transform, false);
                    button.gameObject.AddComponent<BoxCollider>();
                }
                dashboard.RoadMapPref = Prefab("RoadMap");
                var roadMap = dashboard.RoadMapPref.AddComponent<RoadMap>();
                WireDeep(roadMap, 1);
                roadMap.RoadMapWay.AddComponent<MeshRenderer>();
                roadMap.Stars.AddComponent<BoxCollider>(); // CreateRoadMap sizes the stars' collider
                // RoadMap adds a star (RoadMapStar) per level, alternating left and right.
                roadMap.RoadMapStarLeft = RoadMapStar("RoadMapStarLeft");
                roadMap.RoadMapStarRight = RoadMapStar("RoadMapStarRight");
                GuiPanel("Panel_Shop", true, typeof(IABShopGui));
                GuiPanel("Panel_FacebookScreenShot", true, typeof(FacebookPostScreenShotGui));
                GuiPanel("Panel_ScreenshotShare", true, typeof(PhotoPoseScreenShotGui));
                GuiPanel("Panel_ScreenshotComposing", true, typeof(PhotoPoseGui));
                GuiPanel("Panel_FacebookLogin", true, typeof(FacebookLoginGui));
                // LevelUpGui adds a LevelUpItem tile to its Grid for each item the level unlocks.
                var levelUpItem = Prefab("LevelUpItem");
                WireDeep(levelUpItem.AddComponent<LevelUpItem>(), 0);
                var levelUp = GuiPanel("Panel_LevelUp", true, typeof(LevelUpGui)).GetComponent<LevelUpGui>();
                levelUp.LevelUpItem = levelUpItem;
                levelUp.Grid.AddComponent<UIGrid>();   // repositioned once the tiles are in
                // CompensationGui repositions its Grid (UIGrid).
                GuiPanel("Panel_Compensation", true, typeof(CompensationGui)).GetComponent<CompensationGui>().Grid.AddComponent<UIGrid>();
                GuiPanel("Panel_Promo", true);
                // FirstThreeMinutesNamePanel.Awake writes the name input's label.
                var namePanel = GuiPanel("Panel_FirstThreeMinutesName", true, typeof(FirstThreeMinutesNamePanel)).GetComponent<FirstThreeMinutesNamePanel>();
                namePanel.FrognameInput.label = Child(namePanel.FrognameInput.gameObject, "Label").AddComponent<UILabel>();
                GuiPanel("Panel_AppRating", true, typeof(AppRatingGUI));
                GuiPanel("Panel_ForceUpdate", true);
                GuiPanel("Panel_ShowUpdate", true);
                GuiPanel("Minigame_Pause", true, typeof(MiniGamePauseMenu));
                // MiniGameGameOverMenu's ApplyScreenshot shows the screenshot camera's texture in its own UITexture.
                GuiPanel("Minigame_GameOver", true, typeof(MiniGameGameOverMenu)).GetComponent<MiniGameGameOverMenu>().ApplyScreenshot.gameObject.AddComponent<UITexture>();
                GuiPanel("Panel_NeedUpgrade", true);
                GuiPanel("Panel_SkipNeedUpgrade", true);
                GuiPanel("Panel_BoostModusStart", true, typeof(BonusBoostStartPanel));
                GuiPanel("Panel_EnableGPS", true, typeof(EnableGpsGui));
                GuiPanel("Panel_ReenablePotion", false, typeof(ReenablePotionGui));
                GuiPanel("Panel_SecondChance", false, typeof(MinigameSecondChanceGui));
                GuiPanel("Panel_TaskSkip", false, typeof(AskSkipTaskGUI));
                GuiPanel("Panel_FrogName", false);
                GuiPanel("Panel_NotEnoughCoins", false, typeof(NotEnoughCoinsGui));
                GuiPanel("Panel_FirstThreeMinutesTimebreaker", false);
                GuiPanel("Panel_FirstThreeMinutesTimebreakerKarma", false);
                GuiPanel("Panel_NotEnoughKarma", false, typeof(NotEnoughKarmaGui));
                GuiPanel("Panel_FacebookNotConnected", false, typeof(FacebookNotConnectedGui));
                GuiPanel("Panel_DailyTaskWaiting", false, typeof(FreeTaskWaitingPanel));
                GuiPanel("Panel_Timebreaker", false, typeof(TimebreakerGui));
                GuiPanel("Panel_TimebreakerVideoSkip", false, typeof(TimebreakerVideoSkipGui));
                GuiPanel("Panel_IABFeedback", false, typeof(IABFeedbackGUI));
                GuiPanel("Panel_OverridePotion", false, typeof(PotionFeedbackGui));
                GuiPanel("Panel_MaxLevel", false, typeof(MaxLevelFeedback));
            }

            static GameObject RoadMapStar(string name)
            {
                var go = Prefab(name);
                go.AddComponent<UIToggle>(); // the first level's star starts active
                WireDeep(go.AddComponent<global::RoadMapStar>(), 1);
                return go;
            }

            // A free credits package: FreeCreditsGui.CreateFreeCreditsPackage initialises its FreeCreditsPackageGui.
            static GameObject CreditsPackage(string name)
            {
                var go = Prefab(name);
                WireDeep(go.AddComponent<FreeCreditsPackageGui>(), 1);
                return go;
            }

            // A GUI panel. Full-screen panels close through TweenShopWindow (names holding Shop, MinutesName, FreeCredits,
            // SponsorPayOfferwall, GameOver, Dashboard) or TweenDialogWindow (whose Awake walks Buttons and SubButtons);
            // feedback panels through TweenPopupWindow. The scripts' inspector references are children of their name.
            static GameObject GuiPanel(string name, bool fullscreen, params Type[] scripts)
            {
                var go = Prefab(name);
                go.AddComponent<UIPanel>();
                if (!fullscreen)
                    go.AddComponent<TweenPopupWindow>();
                else if (name.Contains("Shop") || name.Contains("MinutesName") || name.Contains("FreeCredits") || name.Contains("SponsorPayOfferwall") || name.Contains("GameOver") || name.Contains("Dashboard"))
                    go.AddComponent<TweenShopWindow>();
                else
                    go.AddComponent<TweenDialogWindow>();
                foreach (Type script in scripts) WireDeep(go.AddComponent(script), 2);
                Resources.Register("Prefabs/GUI/" + name, go);
                return go;
            }

            // WireAll and the buttons of its actions, then the same for the game's own scripts it made (to the given depth); the panels' sprites get a
            // blank atlas (the scripts ask it for their icons' sprites).
            static void WireDeep(Component owner, int depth)
            {
                WireAll(owner);
                if (owner is MonoBehaviour script && owner.GetType().Assembly == typeof(GUIController).Assembly) BindActions(script);
                foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    if (field.DeclaringType != owner.GetType() || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)) continue;
                    var value = field.GetValue(owner) as Component;
                    if (value is UISprite sprite && sprite.atlas == null) sprite.atlas = BlankAtlas();
                    else if (value != null && depth > 0 && value.GetType().Assembly == typeof(GUIController).Assembly) WireDeep(value, depth - 1);
                }
            }

            static UIAtlas s_atlas;
            static UIAtlas BlankAtlas()
            {
                if (s_atlas == null) s_atlas = Prefab("BlankAtlas").AddComponent<UIAtlas>();
                return s_atlas;
            }

            // Blank textures: FrogShaderDelegator's dirt, sting and bird-dropping overlays, WeatherInfluence's snow,
            // HighScoreGUI's user picture, MiniGameLockedInventoryPreview's two screenshots of the locked mini game and toy
            // (18001 and 19001 in Items.xml). No color item of Items.xml is a MatCap, so "Textures/MatCap/*" stays empty.
            static void RegisterTextures()
            {
                string[] names = { "Frog_bird_do_diff", "Frog_dirt_diff", "Frog_wasp_sting_diff", "SnowTexture", "UserPic",
                    "18001_1", "18001_2", "19001_1", "19001_2" };
                foreach (string name in names)
                    Resources.Register("Textures/" + name, new Texture2D(2, 2) { name = name });
            }

            // Blank sounds under the "Sounds/..." paths the code names.
            static void RegisterSounds()
            {
                var names = new List<string> { "Customizations/Shower", "Froggy/Tickle_Var2", "GUI/Buy_Var1", "GUI/CameraSound_Var1",
                    "GUI/CountdownGamesEndClockRing_Var1", "GUI/CountdownGamesEndTic_Var1", "GUI/CountdownGamesEndTic_Var2",
                    "GUI/GUIIngamePoints_Var1", "GUI/GameOverBoostModeExtraCoins", "GUI/StarFliesUp_Var1", "Frog/Drink_Var1" };
                // SoundController plays "Sounds/Minigames/<game>_Music" for each mini game.
                foreach (string game in Enum.GetNames(typeof(MiniGame))) names.Add("Minigames/" + game + "_Music");
                foreach (string name in names)
                    Resources.Register("Sounds/" + name, AudioClip.Create(name.Substring(name.LastIndexOf('/') + 1), 44100, 1, 44100, false));
            }

            // The inspector prefabs of the controllers built by RegisterGame.
            static void SetControllerPrefabs()
            {
                var gameController = (GameObject)Resources.Load("Prefabs/GameController");
                // IllnessController.ShowThermometer instantiates the thermometer into the slot tagged "SlotThermometer".
                gameController.GetComponent<IllnessController>().ThermometerPref = Prefab("Thermometer");
                // FirstThreeMinutesController instantiates the tutorial's upgrade package (UpgradePackage: it flies in and
                // opens with OpenPackageOverlayEffect).
                var package = Prefab("UpgradePackage");
                package.AddComponent<Animator>();
                package.AddComponent<UpgradePackage>().OpenPackageOverlayEffect = Fx("OpenPackageOverlayEffect");
                gameController.GetComponent<FirstThreeMinutesController>().UpgradePackage = package;
                // ItemController instantiates the customisation effects at the frog.
                var items = gameController.GetComponent<ItemController>();
                items.CustomizeGlassesFx = Fx("CustomizeGlassesFx");
                items.CustomizeHatFx = Fx("CustomizeHatFx");
                items.CustomizeSuitsFx = Fx("CustomizeSuitsFx");
                items.CustomizeBodyFx = Fx("CustomizeBodyFx");
            }
        }
    }
}
