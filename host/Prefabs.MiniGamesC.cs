// The mini games' common parts in the prefabs built elsewhere: the buttons of the play, pause and game-over screens
// (MiniGameButtons tells them by name), the game-over panel's effects, and the slots the clap hands game looks for.
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        static partial void RegisterMiniGamesC()
        {
            // MiniGameController, where PlayMinigame instantiates the games, stands apart from the object tagged GameController:
            // MenuCamera.SetCameraToMiniGame switches off every BoxCollider under that one (its camera colliders) as a game
            // starts, which would take the game's own buttons, flies and goal with them.
            var miniGames = ((GameObject)Resources.Load("Prefabs/GameController")).transform.Find("MiniGameController");
            miniGames.SetParent(((GameObject)Resources.Load("Prefabs/PlayerController")).transform, false);

            var gui = (GameObject)Resources.Load("Prefabs/UI Root v3.0");
            // MiniGameGui's pause button: MiniGameButtons' case BtnPause, switched on and off through MiniGamePauseButton.
            var playGui = FindDeep(gui, "MiniGameGui").GetComponent<MiniGameGui>();
            MiniGameButton(playGui.MiniGamePauseButton, "BtnPause");
            playGui.MiniGamePauseButton.SetActive(false);
            // The points of the game under way, on the play panel that the game shows: MG_ChangePointAmount counts them up.
            playGui.PointCounter.transform.SetParent(playGui.PanelMinigamePlay.transform, false);
            playGui.PointCounter.gameObject.AddComponent<MG_ChangePointAmount>();
            playGui.PanelMinigamePlay.SetActive(false);
            // The same button, which the tutorial's GUI shows once the countdown is over (MiniGameController.StartMinigameAfterCounter).
            var tutorial = gui.GetComponentInChildren<FirstThreeMinutesGuiController>(true);
            UnityEngine.Object.DestroyImmediate(tutorial.MinigamePauseButton);
            tutorial.MinigamePauseButton = playGui.MiniGamePauseButton;
            // The second chance offer sits on its bar, which MinigameUiEffects shows after a game's last miss.
            var effects = FindDeep(gui, "MinigameUiEffects").GetComponent<MinigameUiEffects>();
            effects.MinigameSecondChance.transform.SetParent(effects.SecondChanceBarRight.transform, false);
            effects.SecondChanceBarRight.SetActive(false);
            effects.SecondChanceBarLeft.SetActive(false);

            // The pause panel: Resume, Retry and Exit.
            var pause = (GameObject)Resources.Load("Prefabs/GUI/Minigame_Pause");
            foreach (string name in new[] { "Button_Resume", "Button_Retry", "Button_Exit" }) MiniGameButton(pause, name);

            // The game-over panel: its retry, home and wheel buttons (which it shows or hides by the wheel's state; the wheel's
            // starts hidden) are MiniGameButtons' Retry, Exit and GoToWheelOfFortune; the next crown's fill plays its particle
            // effect; the panel's TweenScreenshot shows the game's screenshot, whose plane TweenShopWindow hides on exit.
            var gameOver = ((GameObject)Resources.Load("Prefabs/GUI/Minigame_GameOver")).GetComponent<MiniGameGameOverMenu>();
            MiniGameButton(gameOver.RetryButton, "Button_Retry");
            MiniGameButton(gameOver.HomeButton, "Button_Exit");
            MiniGameButton(gameOver.GoToWheelOfFortuneButton, "Button_GoToWheelOfFortune");
            gameOver.GoToWheelOfFortuneButton.SetActive(false);
            gameOver.NextCrownFillFx.AddComponent<ParticleSystem>();
            var screenshot = gameOver.gameObject.AddComponent<TweenScreenshot>();
            screenshot.OverlayFx = Child(gameOver.gameObject, "ScreenshotOverlayFx");
            screenshot.ScreenShotPanel = Child(gameOver.gameObject, "ScreenShotPanel");
            screenshot.ScreenShot = Child(screenshot.ScreenShotPanel, "ScreenShot").AddComponent<UITexture>();
            screenshot.ScreenShotBackground = Child(screenshot.ScreenShotPanel, "ScreenShotBackground").AddComponent<UISprite>();

            // The wheel's six fields around its axle (its Rigidbody turns it about its x axis), and the stopper, which stands
            // still above it, outside the turning wheel: the field that stops next to the stopper wins (WheelOfFortune.CheckField).
            var wheel = ((GameObject)Resources.Load("Prefabs/WheelOfFortune")).GetComponent<WheelOfFortune>();
            for (int i = 0; i < wheel.Fields.Count; i++)
                wheel.Fields[i].transform.localPosition = Quaternion.Euler(60f * i, 0f, 0f) * Vector3.up;
            wheel.StopperTransform = Prefab("WheelStopper").transform;
            wheel.StopperTransform.position = wheel.transform.position + new Vector3(0f, 1.2f, 0f);

            // Remember it: the next question button and the memorize timer (a tap skips the rest of the time) call the GUI's
            // ReadyForNextQuestion and SkipTimer.
            var rememberIt = ((GameObject)Resources.Load("Prefabs/MiniGames/MiniGame7_RememberIt")).GetComponentInChildren<MG7_GUIManager>(true);
            rememberIt.NextQuestionButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(rememberIt, "ReadyForNextQuestion"));
            rememberIt.RememberTimerContainer.AddComponent<BoxCollider>();
            rememberIt.RememberTimerContainer.AddComponent<UIButton>().onClick.Add(new EventDelegate(rememberIt, "SkipTimer"));

            // Clap hands: the frog's hand slots (tags SlotHandLeft/Right), where MG3_TapTrigger shows a clap's effect.
            var frog = ((GameObject)Resources.Load("CharacterController")).transform.Find("Frog").gameObject;
            Child(FindDeep(frog, "hand_left_bone"), "SlotHandLeft").tag = "SlotHandLeft";
            Child(FindDeep(frog, "hand_right_bone"), "SlotHandRight").tag = "SlotHandRight";
            foreach (string name in new[] { "TapColliderLeft", "TapColliderRight", "TapColliderBad" })
            {
                var trigger = FindDeep(gui, name).GetComponent<MG3_TapTrigger>();
                trigger.FxClapHandLeft = Prefab("FxClapHandLeft");
                trigger.FxClapHandRight = Prefab("FxClapHandRight");
            }
        }

        // A button of MiniGameButtons: the object itself (renamed to its case) or, under a panel, a child of that name.
        static void MiniGameButton(GameObject go, string name)
        {
            if (go.GetComponent<MiniGameGameOverMenu>() != null || go.GetComponent<MiniGamePauseMenu>() != null) go = Child(go, name);
            go.name = name;
            go.AddComponent<BoxCollider>();
            go.AddComponent<MiniGameButtons>();
        }

        // The first object of that name under a prefab, at any depth.
        static GameObject FindDeep(GameObject root, string name)
        {
            if (root.name == name) return root;
            foreach (Transform child in root.transform)
            {
                var found = FindDeep(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }
    }
}
