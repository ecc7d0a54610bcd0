// The economy's parts of the prefabs: the top buttons that open the shops, the task quest and achievement panels
// (MenuButtons, told apart by their names), the in-app shop's product lists (IABController's inspector lists) and the
// shop's package tiles, the road map's item tiles of the level-up, the achievement message and panel, the timebreaker's
// screen, and the boost's charge mini game.
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        static partial void RegisterEconomy()
        {
            var gui = ((GameObject)Resources.Load("Prefabs/UI Root v3.0")).transform.Find("Panel").GetComponent<GUIController>();
            // The top panels are MenuButtons named after their cases (the tutorial switches their BoxColliders).
            MenuButton(gui.PanelCoinButton, "Button_Coins");
            MenuButton(gui.PanelKarmaButton, "Button_Karma");
            MenuButton(gui.PanelTaskQuestButton, "Button_TaskQuest");
            MenuButton(gui.PanelAchievementsButton, "Button_Achievements");
            // MultimediaFeatureController.Instance: the task quest and achievement buttons close the media menu first; its
            // buttons are the screenshot and video menu's.
            var screenshotVideo = gui.transform.Find("ScreenshotVideo").GetComponent<ScreenshotVideoGUIController>();
            var media = Child(gui.gameObject, "MultimediaFeature").AddComponent<MultimediaFeatureController>();
            media.MediaLibraryButton = screenshotVideo.MediaLibraryButton;
            media.VideoRecordButton = screenshotVideo.StartRecordButton;
            RegisterIabProducts();
            RegisterLevelUp();
            RegisterAchievements(gui);
            RegisterTimebreaker(gui);
            // BonusBoostModeMiniGameCharge.Instance: the boost's charge mini game (the Debug build's cheat panel starts its
            // intro, which waits for the camera to be handed to its animator).
            Child(gui.gameObject, "BonusBoostModeMiniGameCharge").AddComponent<BonusBoostModeMiniGameCharge>();
        }

        // The timebreaker (the frog out of energy): SleepController plays the tired frog's yawn (AnimationController's
        // behaviour animation settings for Sleepy, inspector data, with the length of its clip); TimebreakerUI's skip buttons
        // (by karma, by video) and its wake-up button run its actions; they and its energy bar show with its screen.
        static void RegisterTimebreaker(GUIController gui)
        {
            var controller = ((GameObject)Resources.Load("CharacterController")).GetComponent<AnimationController>();
            controller.BehaviourAnimations.Add(new AnimationSettings
            {
                Description = "Sleepy",
                AnimationType = Enums.AnimationType.Sleepy,
                AnimationCategory = Enums.AnimationCategory.Special,
                AnimationClip = new AnimationClip { length = 3f, frameRate = 30f },
                AnimationLength = 3f,
                StartBoolName = "StartSleepy",
                MyAnimatorStateInfo = new System.Collections.Generic.List<MyAnimatorStateInfo> { new MyAnimatorStateInfo(0, "Base Layer", "Frog_sleepy") }
            });
            var ui = gui.transform.Find("Timebreaker").GetComponent<TimebreakerUI>();
            var screen = ui.transform.Find("timebreakerUI").gameObject;
            foreach (var (name, action) in new[] { ("timebreakerKarmaSkipButton", "ActionSkipWithDiamond"), ("timebreakerVideoSkipButton", "ActionSkipWithVideo") })
            {
                var button = ui.transform.Find(name).gameObject;
                button.transform.SetParent(screen.transform, false);
                button.AddComponent<BoxCollider>();
                button.AddComponent<UIButton>().onClick.Add(new EventDelegate(ui, action));
            }
            foreach (string name in new[] { "timebreakerFillAmount", "timebreakerAmountLabel" })
                ui.transform.Find(name).SetParent(screen.transform, false);
            ButtonIn(screen, ui, "ActionWakeUp", "Button_WakeUp");
            screen.SetActive(false);
            // A need filled up (the energy by the skip) shows its need bar's rising label (FullNeedsAnimationTween).
            var energy = gui.GetComponentInChildren<FillSpriteIndicatorEnergy>(true);
            Object.DestroyImmediate(energy.EnergyFullAnimation);
            energy.EnergyFullAnimation = Prefab("EnergyFullAnimation");
            WireAll(energy.EnergyFullAnimation.AddComponent<FullNeedsAnimationTween>());
        }

        // An achievement reached: MessageAnimationController flies its icon (AchievementTweenAnimation) to the achievements
        // button. Panel_Achievements (AchievementCategoryGui) shows a card per kind (AchievementCategoryPrefab, a tap opens
        // its list) and a tile per achievement (AchievementPrefab, named by its ID), whose reward button pays the reward.
        static void RegisterAchievements(GUIController gui)
        {
            var message = gui.transform.Find("Message").GetComponent<MessageAnimationController>();
            message.AchievementTweenAnimationParent = Child(gui.gameObject, "AchievementTweenAnimationParent");
            message.AchievementTweenAnimationPrefab = Prefab("AchievementTweenAnimation");
            WireAll(message.AchievementTweenAnimationPrefab.AddComponent<AchievementTweenAnimation>());
            message.AchievementTweenAnimationPrefab.GetComponent<AchievementTweenAnimation>().FollowingFx.SetActive(false);
            Atlas(message.AchievementTweenAnimationPrefab);

            var panel = ((GameObject)Resources.Load("Prefabs/GUI/Panel_Achievements")).AddComponent<AchievementCategoryGui>();
            panel.AchievementCategoryPrefab = Prefab("AchievementCategory").AddComponent<AchievementCategoryPrefab>();
            WireAll(panel.AchievementCategoryPrefab);
            panel.AchievementCategoryPrefab.gameObject.AddComponent<BoxCollider>();
            panel.AchievementCategoryPrefab.NewPanel.SetActive(false);
            panel.AchievementCategoryPrefab.CounterPanel.SetActive(false);
            Atlas(panel.AchievementCategoryPrefab.gameObject);
            var achievement = Prefab("Achievement").AddComponent<AchievementPrefab>();
            WireAll(achievement);
            ButtonIn(achievement.PanelGetRewardButton, achievement, "ActionGiveRewardAndUpdatePrefab", "Button_GetReward");
            ButtonIn(achievement.PanelShareButton, achievement, "ActionShareAchievementOnFacebook", "Button_Share");
            achievement.GetRewardFx.SetActive(false);
            Atlas(achievement.gameObject);
            panel.AchievementPrefab = achievement;
            WireAll(panel);
            BindActions(panel);
        }

        // A button under the given panel (shown with it) whose tap runs the script's action.
        static void ButtonIn(GameObject parent, MonoBehaviour script, string action, string name)
        {
            var button = Child(parent, name);
            button.AddComponent<BoxCollider>();
            button.AddComponent<UIButton>().onClick.Add(new EventDelegate(script, action));
        }

        // RoadMapStar.ShowItems adds a RoadMapItem tile (the item's icon, its checkmark; a tap goes to the item in the
        // inventory) to the star's grid for each item of its level.
        static void RegisterLevelUp()
        {
            var item = Prefab("RoadMapItem");
            var script = item.AddComponent<RoadMapItem>();
            WireAll(script);
            BindActions(script);
            Atlas(item);
            var roadMap = ((GameObject)Resources.Load("Prefabs/GUI/Panel_Dashboard_V2")).GetComponent<DashBoard>().RoadMapPref.GetComponent<RoadMap>();
            foreach (GameObject star in new[] { roadMap.RoadMapStarLeft, roadMap.RoadMapStarRight })
            {
                var roadMapStar = star.GetComponent<RoadMapStar>();
                Object.DestroyImmediate(roadMapStar.RoadMapItem);
                roadMapStar.RoadMapItem = item;
            }
        }

        // The (blank) atlas that a prefab's sprites ask for their icons.
        static void Atlas(GameObject go)
        {
            var atlas = Prefab(go.name + "Atlas").AddComponent<UIAtlas>();
            foreach (UISprite sprite in go.GetComponentsInChildren<UISprite>(true)) sprite.atlas = atlas;
        }

        // IABController's products: the coin packs bought with karma (GemToCoinItems, the names CoinManagerGui knows; the
        // description leads with the amount) and the store's products (DefaultIABItems: karma packs and the special packs
        // that the shop and BonusBoostController name). IABShopGui adds a tile per product, named "0<Position>": a tap on
        // it runs its IabPackageGui.ActionBuy.
        static void RegisterIabProducts()
        {
            var iab = ((GameObject)Resources.Load("Prefabs/GameController")).GetComponent<IABController>();
            iab.GemToCoinItems = new System.Collections.Generic.List<IABItem>
            {
                Product("hifrog.coinpack.small", Enums.IABCategory.Coinpack, "500 Coins", 1, 5),
                Product("hifrog.coinpack.medium", Enums.IABCategory.Coinpack, "1200 Coins", 2, 10),
                Product("hifrog.coinpack.big", Enums.IABCategory.Coinpack, "3000 Coins", 4, 20),
            };
            iab.DefaultIABItems = new System.Collections.Generic.List<IABItem>
            {
                Product("hifrog.diamondpack.small", Enums.IABCategory.Diamondpack, "10 Diamonds", 1, 0, 0.99f),
                Product("hifrog.diamondpack.big", Enums.IABCategory.Diamondpack, "50 Diamonds", 2, 0, 3.99f),
                // The freshman pack: the straw hat that its local offer shows (Promotion.CreateLocalPromotion); the mini games
                // pack: the mini games' items (MiniGame).
                Product("hifrog.special.freshman", Enums.IABCategory.Special, "Freshman", 1, 0, 1.99f, "non-consumable", 12002),
                Product("hifrog.special.minigames", Enums.IABCategory.Special, "Minigames", 2, 0, 2.99f, "non-consumable",
                    18001, 18002, 18003, 18004, 18005, 18006, 18007, 18008),
            };
            var shop = ((GameObject)Resources.Load("Prefabs/GUI/Panel_Shop")).GetComponent<IABShopGui>();
            shop.CoinPackage = IabPackage("CoinPackage");
            shop.CoinPromoPackage = IabPackage("CoinPromoPackage");
            shop.GemPackage = IabPackage("GemPackage");
            shop.GemPromoPackage = IabPackage("GemPromoPackage");
            shop.SpecialPackage = IabPackage("SpecialPackage");
            shop.SpecialFreshManPackage = IabPackage("SpecialFreshManPackage");
            shop.DeactivatedSpecialPackage = Prefab("DeactivatedSpecialPackage");
            WireAll(shop.DeactivatedSpecialPackage.AddComponent<IabPackageGui>());
            shop.SpecialFreshManPackageDeactivated = Prefab("SpecialFreshManPackageDeactivated");
            WireAll(shop.SpecialFreshManPackageDeactivated.AddComponent<IabPackageGui>());
        }

        static IABItem Product(string id, Enums.IABCategory category, string description, int position, int gemPrice, float price = 0f, string type = "consumable", params int[] items)
        {
            return new IABItem { ProductID = id, IabCategory = category, Title = id, Description = description, Price = price, Type = type,
                Currency = "€", PackageIconName = "POS" + category, Position = position, GemPrice = gemPrice, ItemIds = new System.Collections.Generic.List<int>(items) };
        }

        // A shop tile: its collider and button run ActionBuy; its sprites ask a (blank) atlas for the product's icon.
        static GameObject IabPackage(string name)
        {
            var go = Prefab(name);
            go.AddComponent<BoxCollider>();
            var package = go.AddComponent<IabPackageGui>();
            go.AddComponent<UIButton>().onClick.Add(new EventDelegate(package, "ActionBuy"));
            WireAll(package);
            Atlas(go);
            return go;
        }
    }
}
