// The prefabs of mini games 5 to 8 (jump rope, soccer, remember it, froggy jump), which MiniGameController.PlayMinigame
// loads with Resources.Load, and the pieces those games load by name themselves.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        static partial void RegisterMiniGamesB()
        {
            Resources.Register("Prefabs/MiniGames/MiniGame5_JumpRope", JumpRope());
            Resources.Register("Prefabs/MiniGames/MiniGame6_Soccer", Soccer());
            Resources.Register("Prefabs/MiniGames/Soccer/Soccer_Fly", SoccerFly());
            Resources.Register("Prefabs/MiniGames/MiniGame7_RememberIt", RememberIt());
            Resources.Register("Prefabs/MiniGames/MiniGame8_FroggyJump", FroggyJump());
            // MiniGameFroggyJumpObjectFrog.OnEnable instantiates these effects under the frog and loads the rainbow material.
            Resources.Register("Prefabs/MiniGames/MinigameFroggyJump_Rainbow_fx", Prefab("MinigameFroggyJump_Rainbow_fx"));
            Resources.Register("Prefabs/MiniGames/MinigameFroggyJump_HighJump_fx", Prefab("MinigameFroggyJump_HighJump_fx"));
            Resources.Register("Prefabs/MiniGames/MinigameFroggyJump_FiveHighJumps_fx", Prefab("MinigameFroggyJump_FiveHighJumps_fx"));
            Resources.Register("Prefabs/MiniGames/MiniGameFroggyJump_CoinMagnet_Fx", Prefab("MiniGameFroggyJump_CoinMagnet_Fx"));
            Resources.Register("Materials/FroggyJump_RainbowMaterial", new Material(Shader.Find("Diffuse")) { name = "FroggyJump_RainbowMaterial" });
        }

        // MiniGameController.PlayMinigame takes the MiniGameManager (JumpRopeGame) and calls StartGame; the game turns Rope
        // and spawns FlyPrefab (JumpRopeFly) for its fly event.
        static GameObject JumpRope()
        {
            var go = Prefab("MiniGame5_JumpRope");
            var game = go.AddComponent<JumpRopeGame>();
            game.Rope = Child(go, "Rope").transform;
            var fly = Prefab("JumpRope_Fly");
            fly.AddComponent<BoxCollider>().isTrigger = true;
            fly.AddComponent<JumpRopeFly>();
            game.FlyPrefab = fly;
            return go;
        }

        // MiniGameSoccerController: Awake takes its DragRecognizer and SwipeRecognizer, Ball's MiniGameSoccerBall and the
        // collider bounds of CrossbarGo and GoalpostLeft; the shot moves PointCharacter and PointZenith; StartGame detaches
        // Goal and Ball; a goal adds GoalTextFx to the point counter; GameDifficulties is indexed by the level.
        static GameObject Soccer()
        {
            var go = Prefab("MiniGame6_Soccer");
            go.AddComponent<DragRecognizer>();
            go.AddComponent<SwipeRecognizer>();
            var soccer = go.AddComponent<MiniGameSoccerController>();
            soccer.SoundsEckieJumpSounds = new[] { "" };
            soccer.SoundsCrossbarHit = new[] { "" };
            soccer.GameDifficulties = new List<SoccerMiniGameDifficulty> { new SoccerMiniGameDifficulty { PointsForNextLevel = 300 }, new SoccerMiniGameDifficulty { PointsForNextLevel = 800 }, new SoccerMiniGameDifficulty { PointsForNextLevel = 100000 } };
            // The ball: the goal parts and the fly know it by the name "Pref_Ball_Game"; MiniGameSoccerBall switches its Rigidbody.
            var ball = Child(go, "Pref_Ball_Game");
            // Where GetBallPosForShotAngle puts it for the centre shot (4.55 in front of the goal, y -0.3), out of the goal's triggers.
            ball.transform.localPosition = new Vector3(0f, -0.3f, -4.55f);
            ball.AddComponent<SphereCollider>().radius = 0.2f;
            ball.AddComponent<Rigidbody>().isKinematic = true;
            ball.AddComponent<MiniGameSoccerBall>();
            soccer.Ball = ball;
            // The goal: the goal trigger (MiniGameSoccerGoal), the pre-goal zone, the crossbar and the posts (MiniGameSoccerGoalBorder).
            var goal = Child(go, "Goal");
            goal.transform.localPosition = new Vector3(0f, 0f, 0f);
            soccer.Goal = goal;
            var crossbar = Child(goal, "Crossbar");
            crossbar.transform.localPosition = new Vector3(0f, 2.2f, 0f);
            crossbar.AddComponent<BoxCollider>().size = new Vector3(6f, 0.2f, 0.2f);
            crossbar.AddComponent<MiniGameSoccerGoalBorder>();
            soccer.CrossbarGo = crossbar;
            var postLeft = Child(goal, "GoalpostLeft");
            postLeft.transform.localPosition = new Vector3(-2.9f, 1.1f, 0f);
            postLeft.AddComponent<BoxCollider>().size = new Vector3(0.2f, 2.2f, 0.2f);
            postLeft.AddComponent<MiniGameSoccerGoalBorder>();
            soccer.GoalpostLeft = postLeft;
            var postRight = Child(goal, "GoalpostRight");
            postRight.transform.localPosition = new Vector3(2.9f, 1.1f, 0f);
            postRight.AddComponent<BoxCollider>().size = new Vector3(0.2f, 2.2f, 0.2f);
            postRight.AddComponent<MiniGameSoccerGoalBorder>();
            var trigger = Child(goal, "GoalTriggerZone");
            // The goal mouth, just behind the goal line where the keeper stands; the pre-goal zone (where the ball's flight turns
            // to physics, going on at its speed) begins a metre before the line and covers the sides, so that the ball meets the
            // keeper, the posts and the crossbar as a ball.
            trigger.transform.localPosition = new Vector3(0f, 1.1f, 0.45f);
            var triggerBox = trigger.AddComponent<BoxCollider>();
            triggerBox.isTrigger = true;
            triggerBox.size = new Vector3(5.6f, 2.1f, 0.5f);
            trigger.AddComponent<MiniGameSoccerGoal>();
            soccer.GoalTriggerZone = trigger;
            var preGoal = Child(goal, "PreGoalZone");
            preGoal.transform.localPosition = new Vector3(0f, 1.1f, -0.25f);
            var preGoalBox = preGoal.AddComponent<BoxCollider>();
            preGoalBox.isTrigger = true;
            preGoalBox.size = new Vector3(8f, 4f, 1.5f);
            preGoal.AddComponent<MiniGameSoccerPreGoalZone>();
            // The tutorial's score areas (shown during the tutorial) and the shot's path points.
            soccer.ScoreAreas = Child(go, "ScoreAreas");
            soccer.PointZenith = Child(go, "PointZenith");
            soccer.PointCharacter = Child(go, "PointCharacter");
            soccer.GoalTextFx = Prefab("Soccer_GoalTextFx");
            soccer.CatchFlyFx = Prefab("Soccer_CatchFlyFx");
            return go;
        }

        // The bonus fly that MiniGameSoccerController sends across the goal: MiniGameSoccerFly, hit by the ball's trigger.
        static GameObject SoccerFly()
        {
            var go = Prefab("Soccer_Fly");
            go.AddComponent<BoxCollider>().isTrigger = true;
            go.AddComponent<MiniGameSoccerFly>();
            return go;
        }

        // RememberItGame (the MiniGameManager) closes and opens Curtains in front of the frog; its StartGame and rounds drive
        // MG7_GUIManager.Instance (no null check), the question screen carried by this prefab.
        static GameObject RememberIt()
        {
            var go = Prefab("MiniGame7_RememberIt");
            go.AddComponent<MG_7>();
            var game = go.AddComponent<RememberItGame>();
            game.Curtains = Child(go, "Curtains");
            RememberItGui(Child(go, "MG7_GUI"));
            return go;
        }

        // MG7_GUIManager: Awake reads the first answer button's scale; the round fills the question, answer, joker and timer widgets.
        static void RememberItGui(GameObject go)
        {
            var gui = go.AddComponent<MG7_GUIManager>();
            gui.AnswerGui = Child(go, "AnswerGui");
            gui.ContainerQuestion = Child(gui.AnswerGui, "ContainerQuestion");
            gui.QuestionLabel = Child(gui.ContainerQuestion, "QuestionLabel").AddComponent<UILabel>();
            gui.ContainerAnswers = Child(gui.AnswerGui, "ContainerAnswers");
            gui.ContainerNextQuestion = Child(gui.AnswerGui, "ContainerNextQuestion");
            gui.NextQuestionButton = Child(gui.ContainerNextQuestion, "NextQuestionButton");
            gui.NextQuestionButton.AddComponent<BoxCollider>();
            var buttons = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                // MG7_AnswerButtons tells the answers and jokers by their names.
                var button = Child(gui.ContainerAnswers, "Button_Answer" + (i + 1));
                button.AddComponent<UIWidget>();
                button.AddComponent<BoxCollider>();
                button.AddComponent<MG7_AnswerButtons>();
                buttons[i] = button;
            }
            gui.ButtonAnswer1 = buttons[0];
            gui.ButtonAnswer2 = buttons[1];
            gui.ButtonAnswer3 = buttons[2];
            gui.ButtonAnswer4 = buttons[3];
            gui.Answer1 = Child(buttons[0], "Answer").AddComponent<UILabel>();
            gui.Answer2 = Child(buttons[1], "Answer").AddComponent<UILabel>();
            gui.Answer3 = Child(buttons[2], "Answer").AddComponent<UILabel>();
            gui.Answer4 = Child(buttons[3], "Answer").AddComponent<UILabel>();
            gui.CategorieAnswer1 = Child(buttons[0], "Categorie").AddComponent<UILabel>();
            gui.CategorieAnswer2 = Child(buttons[1], "Categorie").AddComponent<UILabel>();
            gui.CategorieAnswer3 = Child(buttons[2], "Categorie").AddComponent<UILabel>();
            gui.CategorieAnswer4 = Child(buttons[3], "Categorie").AddComponent<UILabel>();
            gui.AnswerSprite1 = Child(buttons[0], "Sprite").AddComponent<UISprite>();
            gui.AnswerSprite2 = Child(buttons[1], "Sprite").AddComponent<UISprite>();
            gui.AnswerSprite3 = Child(buttons[2], "Sprite").AddComponent<UISprite>();
            gui.AnswerSprite4 = Child(buttons[3], "Sprite").AddComponent<UISprite>();
            gui.AnswerBackground1 = Child(buttons[0], "Background").AddComponent<UISprite>();
            gui.AnswerBackground2 = Child(buttons[1], "Background").AddComponent<UISprite>();
            gui.AnswerBackground3 = Child(buttons[2], "Background").AddComponent<UISprite>();
            gui.AnswerBackground4 = Child(buttons[3], "Background").AddComponent<UISprite>();
            gui.EckieIconAnswer1 = Child(buttons[0], "EckieIcon").AddComponent<UISprite>();
            gui.EckieIconAnswer2 = Child(buttons[1], "EckieIcon").AddComponent<UISprite>();
            gui.EckieIconAnswer3 = Child(buttons[2], "EckieIcon").AddComponent<UISprite>();
            gui.EckieIconAnswer4 = Child(buttons[3], "EckieIcon").AddComponent<UISprite>();
            gui.JokerEckieBubble = Child(go, "JokerEckieBubble");
            gui.JokerEckieAnswer = Child(gui.JokerEckieBubble, "Answer").AddComponent<UILabel>();
            // The joker buttons: SetJokerAvailable switches each one's Collider and fades its UIWidget.
            gui.JokerEckie = RememberItJoker(go, "Joker_Eckie");
            gui.Joker50 = RememberItJoker(go, "Joker_50");
            gui.JokerTime = RememberItJoker(go, "Joker_Time");
            gui.JokerBlur = RememberItJoker(go, "Joker_Blur");
            gui.JockerEckieLable = Child(gui.JokerEckie, "Label").AddComponent<UILabel>();
            gui.JokerTimeLable = Child(gui.JokerTime, "Label").AddComponent<UILabel>();
            gui.SparkExplosionFx = Prefab("MG7_SparkExplosionFx");
            gui.RememberTimerContainer = Child(go, "RememberTimer");
            gui.RememberTimerLabel = Child(gui.RememberTimerContainer, "Label").AddComponent<UILabel>();
            gui.AnswerTimerContainer = Child(go, "AnswerTimer");
            gui.AnswerTimerLabel = Child(gui.AnswerTimerContainer, "Label").AddComponent<UILabel>();
        }

        static GameObject RememberItJoker(GameObject parent, string name)
        {
            var joker = Child(parent, name);
            joker.AddComponent<UIWidget>();
            joker.AddComponent<BoxCollider>();
            joker.AddComponent<MG7_AnswerButtons>();
            return joker;
        }

        // MiniGameFroggyJumpController: StartGame switches GameCamera on (its Camera renders the game), moves MovingObject
        // up the platforms, parents the Platform copies under PlatformMovingPanel, scrolls the background and foreground
        // planes' materials, and instantiates Balloon, Fly, Wasp, SpecialCoin and TeleportFX.
        static GameObject FroggyJump()
        {
            var go = Prefab("MiniGame8_FroggyJump");
            var game = go.AddComponent<MiniGameFroggyJumpController>();
            game.MovingObject = Child(go, "MovingObject");
            game.GameCamera = Child(game.MovingObject, "GameCamera");
            game.GameCamera.AddComponent<Camera>();
            game.GameCamera.SetActive(false);
            // The GameOver platform: a trigger across the game below the game camera's view (the camera stands 1.84 under
            // MovingObject and sees 3 units up and down at the platforms), moving up with it; a frog that falls meets it: a miss.
            var gameOver = Child(game.MovingObject, "GameOverPlatform");
            gameOver.transform.localPosition = new Vector3(0f, -5.5f, -5.3f);
            var gameOverBox = gameOver.AddComponent<BoxCollider>();
            gameOverBox.isTrigger = true;
            gameOverBox.size = new Vector3(20f, 0.5f, 2f);
            gameOver.AddComponent<MiniGameFroggyJumpObjectPlatform>().PlatformType = Enums.FroggyJumpPlatformType.GameOver;
            game.PlatformMovingPanel = Child(go, "PlatformMovingPanel");
            // The background plane hangs under a pivot of its own, which the jump modes tilt (RotateGameCameraDependingOnJumpMode
            // turns BackgroundPlaneRenderer's parent), so the GameOver trigger stays level.
            var background = Child(Child(game.MovingObject, "BackgroundPivot"), "BackgroundPlane");
            game.BackgroundPlaneRenderer = background.AddComponent<MeshRenderer>();
            game.BackgroundPlaneRenderer.material = new Material(Shader.Find("Diffuse"));
            var foreground = Child(game.MovingObject, "ForegroundPlane");
            game.ForegroundPlaneRenderer = foreground.AddComponent<MeshRenderer>();
            game.ForegroundPlaneRenderer.material = new Material(Shader.Find("Diffuse"));
            game.BackgroundPlaneTextures = new[] { new Texture2D(2, 2), new Texture2D(2, 2) };
            game.ForegroundPlaneTextures = new[] { new Texture2D(2, 2), new Texture2D(2, 2) };
            game.HighJumpSounds = new[] { "" };
            // The five high jumps' two spins each play their own sound (InitObjectsForJumpAnimation plays [0] or [1]).
            game.FiveHighJumps = new[] { "", "" };
            game.Platform = FroggyPlatform();
            game.Balloon = Prefab("FroggyJump_Balloon");
            game.Fly = FroggyPickup<MiniGameFroggyJumpObjectFly>("FroggyJump_Fly");
            game.Wasp = FroggyPickup<MiniGameFroggyJumpObjectWasp>("FroggyJump_Wasp");
            game.SpecialCoin = FroggyPickup<MiniGameFroggyJumpObjectCoin>("FroggyJump_SpecialCoin");
            FroggyCoinEffects(game.SpecialCoin.GetComponent<MiniGameFroggyJumpObjectCoin>());
            game.TeleportFX = Prefab("FroggyJump_TeleportFX");
            // MiniGameFroggyJumpGuiController.Instance: the game's own UI (play ui, control buttons, height meter); its Awake
            // subscribes to OnChangePlayState, which InitGame raises without a null check.
            FroggyJumpGui(Child(go, "FroggyJumpGui"));
            return go;
        }

        // A cloud platform: MiniGameFroggyJumpObjectPlatform takes its BoxCollider, switches the five looks, its bounce
        // effects and PlatformCoin; a normal platform's Animator gets a random speed on high quality devices.
        static GameObject FroggyPlatform()
        {
            var go = Prefab("FroggyJump_Platform");
            go.AddComponent<BoxCollider>().size = new Vector3(1f, 0.2f, 0.5f);
            var platform = go.AddComponent<MiniGameFroggyJumpObjectPlatform>();
            platform.HighAndLowPlatformsNormal = Child(go, "Normal");
            platform.HighAndLowPlatformsNormal.AddComponent<Animator>();
            platform.HighAndLowPlatformsNormal.AddComponent<MeshRenderer>();
            platform.HighAndLowPlatformsBroken = Child(go, "Broken");
            platform.HighAndLowPlatformsCoinMagnet = Child(go, "CoinMagnet");
            platform.HighAndLowPlatformsHighJump = Child(go, "HighJump");
            platform.HighAndLowPlatformsFiveHighJump = Child(go, "FiveHighJump");
            foreach (var look in new[] { platform.HighAndLowPlatformsBroken, platform.HighAndLowPlatformsCoinMagnet, platform.HighAndLowPlatformsHighJump, platform.HighAndLowPlatformsFiveHighJump })
            {
                look.AddComponent<MeshRenderer>();
                look.SetActive(false);
            }
            platform.NormalBounceEffect = Child(go, "NormalBounceEffect");
            platform.BrokenEffect = Child(go, "BrokenEffect");
            platform.CloudBounceSounds = new[] { "" };
            platform.PlatformCoin = Child(go, "PlatformCoin");
            platform.PlatformCoin.AddComponent<SphereCollider>().isTrigger = true;
            FroggyCoinEffects(platform.PlatformCoin.AddComponent<MiniGameFroggyJumpObjectCoin>());
            platform.PlatformCoin.SetActive(false);
            return go;
        }

        static GameObject FroggyButton(GameObject parent, string name)
        {
            var button = Child(parent, name);
            button.AddComponent<UIWidget>();
            button.AddComponent<BoxCollider>();
            return button;
        }

        // A coin's effects, switched on when the frog takes it (CoinHitEffect) or the coin magnet pulls it (CoinToFrogEffect).
        static void FroggyCoinEffects(MiniGameFroggyJumpObjectCoin coin)
        {
            coin.CoinHitEffect = Child(coin.gameObject, "CoinHitEffect");
            coin.CoinHitEffect.SetActive(false);
            coin.CoinToFrogEffect = Child(coin.gameObject, "CoinToFrogEffect");
            coin.CoinToFrogEffect.SetActive(false);
        }

        static GameObject FroggyWidget(GameObject parent, string name)
        {
            var widget = Child(parent, name);
            widget.AddComponent<UISprite>();
            return widget;
        }

        // A coin, fly or wasp of the froggy jump game: a trigger collider the frog runs into and the object's script.
        static GameObject FroggyPickup<T>(string name) where T : MonoBehaviour
        {
            var go = Prefab(name);
            go.AddComponent<SphereCollider>().isTrigger = true;
            go.AddComponent<T>();
            return go;
        }

        // MiniGameFroggyJumpGuiController: the play state switches PlayUi and the control buttons, the meter fills
        // MeterFillSprite (its parent's UIWidget alpha is set) and MeterLabel, the wasp shows WaspWarningSprite.
        static void FroggyJumpGui(GameObject go)
        {
            var gui = go.AddComponent<MiniGameFroggyJumpGuiController>();
            // Away from the scene like the UI root, so that its buttons' colliders don't meet the jumping frog; its own UI
            // root, so that a press on its buttons reaches them as NGUI's OnPress.
            go.transform.localPosition = new Vector3(0f, -1000f, 0f);
            go.AddComponent<UIRoot>();
            gui.PlayUi = Child(go, "PlayUi");
            gui.PanelTouchButtons = Child(gui.PlayUi, "PanelTouchButtons");
            // GuiElementsToHide: seven widgets faded by index; 0, 2 and 4 sit in buttons (the control switch, left, right)
            // whose own UIWidget and collider are switched through their parent.
            // MiniGameFroggyJumpControlButtons tells them by name: a press on TouchButtonLeft/Right moves the frog (and ends
            // the tutorial's first step), a click on ChangeControlButton switches to the tilt control (its second step) and
            // back. The switch stays on the screen, as its script steers by the tilt: ActivateTouchButtons swaps its icon
            // for the tilt's, ChangeControlAccelerometer.
            var switchButton = FroggyButton(gui.PlayUi, "ChangeControlButton");
            var left = FroggyButton(gui.PanelTouchButtons, "TouchButtonLeft");
            var right = FroggyButton(gui.PanelTouchButtons, "TouchButtonRight");
            foreach (var button in new[] { switchButton, left, right }) button.AddComponent<MiniGameFroggyJumpControlButtons>();
            gui.ChangeControlButton = FroggyWidget(switchButton, "Icon");
            gui.ChangeControlAccelerometer = FroggyWidget(switchButton, "ChangeControlAccelerometer");
            gui.ChangeControlAccelerometer.SetActive(false);
            gui.GuiElementsToHide = new[]
            {
                gui.ChangeControlButton, FroggyWidget(left, "Arrow"), FroggyWidget(left, "Icon"), FroggyWidget(right, "Arrow"),
                FroggyWidget(right, "Icon"), FroggyWidget(gui.PlayUi, "Widget5"), FroggyWidget(gui.PlayUi, "Widget6")
            };
            var meter = Child(gui.PlayUi, "Meter");
            meter.AddComponent<UIWidget>();
            gui.MeterFillSprite = Child(meter, "MeterFill").AddComponent<UISprite>();
            gui.MeterLabel = Child(meter, "MeterLabel").AddComponent<UILabel>();
            gui.WaspWarningSprite = Child(gui.PlayUi, "WaspWarning").AddComponent<UISprite>();
            gui.TutorialMobileRotationPoint = Child(gui.PlayUi, "TutorialMobileRotationPoint");
        }
    }
}
