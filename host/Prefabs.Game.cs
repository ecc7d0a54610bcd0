// The game's controller prefabs: "Prefabs/GameController", "Prefabs/PlayerController", "Prefabs/FeedbackController"
// and "Prefabs/Weathersystem", which LaunchController.Instantiate loads with Resources.Load.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        static partial void RegisterGame()
        {
            Resources.Register("Prefabs/GameController", GameController());
            Resources.Register("Prefabs/PlayerController", PlayerController());
            Resources.Register("Prefabs/FeedbackController", FeedbackController());
            Resources.Register("Prefabs/Weathersystem", Weathersystem());
            // FirstThreeMinutesController.StartIntroduction (tutorial checkpoint 0) drops the bundle the frog hatches from;
            // the player taps, drags, swipes or pinches it open.
            Resources.Register("Prefabs/Pref_Bundle", Bundle());
        }

        // The game's logic singletons; walker, MG3_Manager and WheelOfFortuneWinAnimation find SoundController
        // by the tag "GameController", MenuCamera.SetCameraFrogCollider walks its BoxColliders.
        static GameObject GameController()
        {
            var go = Prefab("GameController");
            go.tag = "GameController";
            go.AddComponent<SaveController>();                 // SaveController.Instance: load/save of every controller
            go.AddComponent<ItemController>();                 // ItemController.Instance: items, customisation
            go.AddComponent<LevelController>();                // LevelController.Instance: xp and levels
            go.AddComponent<TaskQuestController>();            // TaskQuestController.Instance: tasks and quests
            go.AddComponent<AchievementController>();          // AchievementController.Instance
            go.AddComponent<EventController>();                // EventController.Instance: game events
            go.AddComponent<TimebreakerController>();          // TimebreakerController.Instance
            // BonusBoostController.Instance (IllnessController.OnEnable reads it); the boost's end (its outro) adds CompleteBlendFx
            // to the GUI.
            go.AddComponent<BonusBoostController>().CompleteBlendFx = Prefab("CompleteBlendFx");
            go.AddComponent<IllnessController>();              // IllnessController.Instance
            go.AddComponent<SoundController>();                // SoundController.Instance, and by tag (walker, MG3_Manager)
            go.AddComponent<EvolutionController>();            // EvolutionController.Instance.PreInitAwake (LaunchController)
            go.AddComponent<FatThinController>();              // FatThinController.Instance (SaveController, MiniGameController)
            go.AddComponent<InviteController>();               // InviteController.Instance
            go.AddComponent<VisitController>();                // VisitController.Instance
            go.AddComponent<ServerCommunicationController>();  // ServerCommunicationController.Instance: backend calls
            go.AddComponent<GoogleMobileAdsController>();      // GoogleMobileAdsController.Instance
            go.AddComponent<IABController>();                  // IABController.Instance: billing
            go.AddComponent<AdjustIoController>();             // AdjustIoController.Instance
            go.AddComponent<SponsorPayOfferwall>();            // SponsorPayOfferwall.Instance
            go.AddComponent<SponsorController>();              // SponsorController.Instance
            go.AddComponent<MessageController>();              // MessageController.Instance: game messages
            go.AddComponent<RecoverGameDataController>();      // RecoverGameDataController.Instance (SaveController)
            go.AddComponent<NeedUpgradeController>();          // NeedUpgradeController.Instance (SaveController)
            go.AddComponent<HighScoreController>();            // HighScoreController.Instance (SaveController)
            go.AddComponent<DailyBonusController>();           // DailyBonusController.Instance (SaveController)
            go.AddComponent<OptionsController>();              // OptionsController.Instance (SaveController)
            go.AddComponent<NotificationController>();        // NotificationController.Instance (SaveController)
            go.AddComponent<AppOfTheDayController>();          // AppOfTheDayController.Instance (SaveController)
            go.AddComponent<PromotionController>();            // PromotionController.Instance (SaveController)
            go.AddComponent<FirstThreeMinutesController>();    // FirstThreeMinutesController.Instance: the tutorial
            go.AddComponent<StageController>();                // StageController.Instance (SaveController)
            LiftColliders(go);                                 // its camera triggers and the stage colliders of a lifted frog
            go.AddComponent<EnvironmentCustomizationController>(); // EnvironmentCustomizationController.Instance (SaveController)
            // SceneRewardsController.Instance (SaveController); LoadValues puts the saved coin, karma and xp rewards back
            // into the scene from its inspector prefabs.
            var rewards = go.AddComponent<SceneRewardsController>();
            rewards.CoinBag = CoinBag();
            rewards.KarmaHeart = RewardPickup<Karma>("KarmaHeart", false);
            rewards.KarmaHeart.GetComponent<Karma>().SecondsToDisapear = 5;
            rewards.KarmaHeart.GetComponent<Karma>().TweenRewardPrefab = TweenReward();
            rewards.XpStar = XpStar("XpStar", false);
            rewards.XpBonusStar = XpStar("XpBonusStar", true);
            rewards.HappyBallMiniPrefab = HappyBallMini();
            rewards.FxRewardAppearance = Prefab("FxRewardAppearance");
            go.AddComponent<RandomEventsController>();         // RandomEventsController.Instance (SaveController)
            // TrashController.Instance (SaveController); InitTrash shuffles TrashPrefabs and places up to five of them
            // (one per 20 missing hygiene points), writing each one's child sprite depth; a cleared batch pays TrashCoin.
            var trash = go.AddComponent<TrashController>();
            trash.TrashPrefabs = new GameObject[5];
            for (int i = 0; i < 5; i++) trash.TrashPrefabs[i] = TrashPiece("Trash" + (i + 1));
            trash.TrashCoin = Coin();
            go.AddComponent<CompensationController>();         // CompensationController.Instance (SaveController)
            go.AddComponent<AskForReviewController>();         // AskForReviewController.Instance (SaveController)
            go.AddComponent<ForceUpdateController>();          // ForceUpdateController.Instance (SaveController)
            go.AddComponent<Analytics>();                      // Analytics.Instance (SaveController)
            go.AddComponent<DaytimeController>();              // DaytimeController.Instance: the clock events
            // ToyController.Instance: PlayWithToy takes the toy of the item's type from Toys, instantiates its prefab (an
            // Animator) at the frog and sets the animation's flag on both animators (the flags of AnimatorParams).
            // The console (DoPlayGames) brings up ComputerStuff's computer and game pad instead.
            var toys = go.AddComponent<ToyController>();
            toys.Toys = new List<Toy>
            {
                Toy(Enums.ToyType.Pacifier, "DoPlayWithPacifierSuck"), Toy(Enums.ToyType.Rattle, "DoPlayWithRattleShake"),
                Toy(Enums.ToyType.Teddy, "DoPlayWithTeddyCuddly"), Toy(Enums.ToyType.Bricks, "DoPlayWithBricksStack"),
                Toy(Enums.ToyType.Ball, "DoPlayWithBallThrow"), Toy(Enums.ToyType.Console, "DoPlayGames")
            };
            // The computer leaves by its Animator's "Remove" flag.
            toys.ComputerStuff = new ComputerStuff { ComputerPrefab = Prefab("Computer"), GamePadPrefab = Prefab("GamePad") };
            toys.ComputerStuff.ComputerPrefab.AddComponent<Animator>();
            go.AddComponent<WishController>();                 // WishController.Instance
            // CartoonFXController.Instance: a drunk potion shows its effect's prefab (a particle effect) instead of the medicine's.
            go.AddComponent<CartoonFXController>().PotionEffects = ((PotionEffect[])Enum.GetValues(typeof(PotionEffect)))
                .Where(effect => effect != PotionEffect.None)
                .Select(effect => new FxPotionEffect { Description = effect.ToString(), EffectTyp = effect, FxPrefab = PotionFx("FxPotion" + effect) }).ToArray();
            go.AddComponent<ScreenshotTaker>();                // ScreenshotTaker.Instance
            // MG_GameOverHandler finds MiniGameController by the tag "MinigameController".
            var miniGames = Child(go, "MiniGameController");
            miniGames.tag = "MinigameController";
            var miniGameController = miniGames.AddComponent<MiniGameController>(); // MiniGameController.Instance
            // ResetGUI hides PointCounterHit; MG_MissAnimationHandler adds FxLostLife at the lost heart.
            miniGameController.PointCounterHit = Child(miniGames, "PointCounterHit");
            miniGameController.FxLostLife = Prefab("FxLostLife");
            // RecoverGameDataController finds FacebookController by the tag "FacebookController".
            var facebook = Child(go, "FacebookController");
            facebook.tag = "FacebookController";
            facebook.AddComponent<FacebookController>();       // FacebookController.Instance
            return go;
        }

        // The reward that flies to its counter at the top of the screen once a scene reward is collected:
        // TweenRewardAnimation moves IconPanel and writes Label and Icon, ShowRewardEffect adds FxReward.
        static GameObject s_tweenReward;
        static GameObject TweenReward()
        {
            if (s_tweenReward != null) return s_tweenReward;
            var go = Prefab("TweenReward");
            var tween = go.AddComponent<TweenRewardAnimation>();
            tween.Label = Child(go, "Label").AddComponent<UILabel>();
            tween.IconPanel = Child(go, "IconPanel");
            tween.Icon = Child(tween.IconPanel, "Icon").AddComponent<UISprite>();
            tween.FxReward = Prefab("FxReward");
            return s_tweenReward = go;
        }

        // A reward lying in the scene (karma heart, coin): a collider to tap, a rigidbody for the throw, a sprite;
        // the component's TweenRewardPrefab flies to the counter when collected.
        static GameObject RewardPickup<T>(string name, bool sprite) where T : MonoBehaviour
        {
            var go = Prefab(name);
            // On the layer "Coin" (11) that Karma, XpStar and CoinBag test their hits against, through RayCastRewardLayer.
            go.layer = LayerMask.NameToLayer("Coin");
            go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            // The throws (XpStar: 42 up at once, CoinHandler: an impulse of 30 to 35) float down slowly in the scene.
            go.AddComponent<Rigidbody>().drag = 10f;
            if (sprite) Child(go, "Sprite").AddComponent<UISprite>();
            T component = go.AddComponent<T>();
            var mask = typeof(T).GetField("RayCastRewardLayer");
            if (mask != null) mask.SetValue(component, (LayerMask)LayerMask.GetMask("Coin"));
            return go;
        }

        // XpStar.ThrowXpIntoScene pushes its Rigidbody; IsBonusStar marks the boost share.
        static GameObject XpStar(string name, bool bonus)
        {
            var go = RewardPickup<XpStar>(name, false);
            var star = go.GetComponent<XpStar>();
            star.IsBonusStar = bonus;
            star.SecondsToDisapear = 5;
            star.TweenRewardPrefab = TweenReward();
            return go;
        }

        // CoinHandler (the coin thrown into the scene: DropSingleCoinReward, CoinBag.GiveCoins) reads its child sprite.
        static GameObject s_coin;
        // A toy: its Animator plays with the frog's; when the play ends ToyController drops it by its Rigidbody and collider
        // (the pacifier is spat out from its ExplosionPoint, and its Pacifier script goes physical).
        static GameObject PotionFx(string name)
        {
            var fx = Prefab(name);
            fx.AddComponent<ParticleSystem>();
            return fx;
        }

        static Toy Toy(Enums.ToyType type, string animatorFlag)
        {
            var prefab = Prefab(type + "Toy");
            prefab.AddComponent<Animator>();
            var body = prefab.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            prefab.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
            Child(prefab, "ExplosionPoint");
            Child(prefab, "Mesh").AddComponent<SkinnedMeshRenderer>();
            if (type == Enums.ToyType.Pacifier) WireAll(prefab.AddComponent<Pacifier>());
            return new Toy
            {
                ToyName = type.ToString(), ToyType = type, ToyPrefab = prefab, ToyPhysicSettings = new ToyPhysicSettings(),
                ToyAnimations = new List<ToyAnimation> { new ToyAnimation { Name = animatorFlag, AnimatorFlag = animatorFlag, GoToAnimatorFlag = "", ToyEvoSettings = new List<ToyEvoSetting>() } }
            };
        }

        static GameObject Coin()
        {
            if (s_coin != null) return s_coin;
            s_coin = RewardPickup<CoinHandler>("Coin", true);
            s_coin.GetComponent<CoinHandler>().TweenRewardPrefab = TweenReward();
            return s_coin;
        }

        // CoinBag.GiveCoins disables its BoxCollider and throws CoinbagCoins.
        static GameObject CoinBag()
        {
            var go = RewardPickup<CoinBag>("CoinBag", false);
            var bag = go.GetComponent<CoinBag>();
            bag.SecondsToDisapear = 5;
            bag.CoinbagCoins = Coin();
            bag.TweenRewardPrefab = TweenReward();
            return go;
        }

        // HappyBallMiniHandler throws the fun ball by its Rigidbody and hides its child sprite when collected.
        static GameObject s_happyBallMini;
        internal static GameObject HappyBallMini()
        {
            if (s_happyBallMini != null) return s_happyBallMini;
            s_happyBallMini = RewardPickup<HappyBallMiniHandler>("HappyBallMini", true);
            s_happyBallMini.GetComponent<HappyBallMiniHandler>().TweenRewardPrefab = TweenReward();
            s_happyBallMini.GetComponent<HappyBallMiniHandler>().RayCastBallLayer = LayerMask.GetMask("Coin"); // a tap's ray
            return s_happyBallMini;
        }

        // A piece of litter: Trash (tapped away) with a collider and the sprite whose depth TrashController sets.
        static GameObject TrashPiece(string name)
        {
            var go = RewardPickup<Trash>(name, true);
            go.GetComponent<Trash>().TrashRemoveFx = Prefab("TrashRemoveFx");
            return go;
        }

        // The tutorial's bundle: Bundle.Awake takes its four recognizers and Animator, SelectedMe compares the tapped
        // collider's root; RootBone is lifted until the drop, the effects are instantiated at the frog. Its collider is on
        // the bundle's own object, wrapped round the frog (which waits inside, hidden), so that a touch meets it before the
        // frog's bones.
        static GameObject Bundle()
        {
            var go = Prefab("Pref_Bundle");
            var box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.6f, 0f);
            box.size = new Vector3(1f, 1.2f, 1f);
            go.AddComponent<Animator>();
            go.AddComponent<TapRecognizer>();
            go.AddComponent<DragRecognizer>();
            go.AddComponent<SwipeRecognizer>();
            go.AddComponent<PinchRecognizer>();
            var bundle = go.AddComponent<global::Bundle>();
            bundle.RootBone = Child(go, "root_bone");
            bundle.BundleLandingFx = Prefab("BundleLandingFx");
            bundle.BundleIdleFx = Prefab("BundleIdleFx");
            bundle.BundlePokeFx = Prefab("BundlePokeFx");
            bundle.BundleOpenFx = Prefab("BundleOpenFx");
            return go;
        }

        // The player's own values: IndicatorFun reads NeedController, SponsorController/Travel/WheelOfFortuneWinAnimation
        // read Player from the object tagged "PlayerController".
        static GameObject PlayerController()
        {
            var go = Prefab("PlayerController");
            go.tag = "PlayerController";
            // Player.Instance: coins, karma, xp; the drink sound is picked from AudioPathDrink by index (must not be
            // empty).
            var player = go.AddComponent<Player>();
            player.AudioPathDrink = new List<string> { "Sounds/Frog/Drink_Var1" };
            // NeedController.Instance: hunger, fun, hygiene and the mood; GetMoodCondition picks the range holding
            // the mood (0..100, bounds exclusive), GetCurrentMoodIconName falls back to the fourth entry.
            var needController = go.AddComponent<NeedController>();
            // ThrowCoinRewardAfterWash drops WashCoin (a CoinHandler coin) after the first wash in 4 hours.
            needController.WashCoin = Coin();
            needController.MoodConditions = new[]
            {
                new MoodCondition { MoodMin = 66.5f, MoodMax = 100.5f, Mood = Enums.Mood.Happy, MoodIconName = "moodHappy" },
                new MoodCondition { MoodMin = 33.5f, MoodMax = 66.5f, Mood = Enums.Mood.Neutral, MoodIconName = "moodNeutral" },
                new MoodCondition { MoodMin = -0.5f, MoodMax = 33.5f, Mood = Enums.Mood.Sad, MoodIconName = "moodSad" },
                new MoodCondition { MoodMin = -1, MoodMax = -1, Mood = Enums.Mood.Neutral, MoodIconName = "moodNeutral" },
            };
            return go;
        }

        // FeedbackGameAnimationAbort finds FeedbackAnimationController by the tag "FeedbackController".
        static GameObject FeedbackController()
        {
            var go = Prefab("FeedbackController");
            go.tag = "FeedbackController";
            // FeedbackAnimationController.Instance (SaveController); the gestures' rewards drop GestureCoin (a CoinHandler
            // coin), TutorialXpStar (an XpStar, DropSingleXpReward) and HappyBallMiniPrefab (the fun balls).
            var feedback = go.AddComponent<FeedbackAnimationController>();
            feedback.GestureCoin = Coin();
            feedback.TutorialXpStar = XpStar("TutorialXpStar", false);
            feedback.HappyBallMiniPrefab = HappyBallMini();
            feedback.FxCoin = Prefab("FxCoin");
            go.AddComponent<BubbleFeedbackAnimationController>(); // BubbleFeedbackAnimationController.Instance
            return go;
        }

        // StageController, MG5_Manager and Travel find WeatherSystem by the tag "WeatherSystem"; WeatherSystem.Awake
        // reads its siblings with GetComponent.
        static GameObject Weathersystem()
        {
            var go = Prefab("Weathersystem");
            go.tag = "WeatherSystem";
            go.AddComponent<WeatherSystem>();                  // WeatherSystem.Instance
            go.AddComponent<Wind>();                           // WeatherSystem.wind
            // WeatherSystem.clouds; Clouds2.Awake takes CloudLayer.renderer.material.
            go.AddComponent<Clouds2>().CloudLayer = Rendered(go, "CloudLayer");
            go.AddComponent<Lightning2>().LightningFlash = Child(go, "LightningFlash"); // WeatherSystem.lightning
            // WeatherSystem.fog; Fog.Awake detaches FogPlaneFront and takes both planes' renderer.material.
            var fog = go.AddComponent<Fog>();
            fog.FogPlaneFront = Rendered(go, "FogPlaneFront");
            fog.FogPlaneGround = Rendered(go, "FogPlaneGround");
            go.AddComponent<SkyChange2>().Sky = Rendered(go, "Sky"); // WeatherSystem.skyChange
            go.AddComponent<SunSystem>();                      // WeatherSystem.sunsystem, SunSystem.Instance
            go.AddComponent<MoonSystem>().Moon = Child(go, "Moon"); // WeatherSystem.moonSystem; MoonSystem shows Moon at night
            // WeatherSystem.precipSystem; Awake detaches precipSystem, InitPreciptationSystem instantiates the
            // particle prefabs (0/1 back/front for high and medium devices, 2/3 for low) and fills the settings.
            var precipitation = go.AddComponent<PrecipitationSystem>();
            precipitation.precipSystem = Child(go, "PrecipitationSystem");
            precipitation.Rain_Prefabs = Particles("Rain");
            precipitation.Snow_Prefabs = Particles("Snow");
            precipitation.Hail_Prefabs = Particles("Hail");
            precipitation.Sleet_Prefabs = Particles("Sleet");
            precipitation.precipSettingsRain = Precipitation();
            precipitation.precipSettingsSnow = Precipitation();
            precipitation.precipSettingsHail = Precipitation();
            precipitation.precipSettingsSleet = Precipitation();
            go.AddComponent<Unity.Core.HelperScripts.StartLoadCachedWeather>(); // StartLoadCachedWeather.Instance: the weather data
            go.AddComponent<GPSInfo>();                        // GPSInfo.Instance: the location for the weather
            go.AddComponent<DeviceSettings>();                 // DeviceSettings.Instance: quality and resolution
            return go;
        }

        // A child with a renderer whose material the weather scripts change.
        static GameObject Rendered(GameObject parent, string name)
        {
            var child = Child(parent, name);
            child.AddComponent<MeshRenderer>();
            return child;
        }

        // The four particle prefabs of one precipitation kind: back and front, for better and for low devices.
        static GameObject[] Particles(string kind)
        {
            var prefabs = new GameObject[4];
            string[] names = { "Back", "Front", "BackLow", "FrontLow" };
            for (int i = 0; i < 4; i++)
            {
                prefabs[i] = Prefab(kind + "_" + names[i]);
                prefabs[i].AddComponent<ParticleSystem>();
                prefabs[i].AddComponent<ParticleSystemRenderer>();
            }
            return prefabs;
        }

        // The inspector's precipitation settings: the blend reads light/moderate/heavy into useSettings.
        static PrecipitionSetting Precipitation()
        {
            return new PrecipitionSetting { light = new ParticleSettings(), moderate = new ParticleSettings(), heavy = new ParticleSettings(), useSettings = new ParticleSettings() };
        }
    }
}
