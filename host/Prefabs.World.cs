// The world's parts of the UI root and the panels (the stage, the weather, customisation, free credits, events,
// promotions): what the engine's prefab files hold beside what Prefabs.Ui.cs and Prefabs.LoadedByName.cs build.
using System;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        static partial void RegisterWorld()
        {
            var root = (GameObject)Resources.Load("Prefabs/UI Root v3.0");
            var gui = root.GetComponentInChildren<GUIController>(true);
            var menu = root.GetComponentInChildren<MenuAnimationHandler>(true);
            // The top buttons that MenuButtons tells apart by their names: the dashboard (the road map and the weather),
            // free credits and the promotion.
            MenuButton(menu.PanelDashboard, "Button_Stage");
            MenuButton(gui.FreeCreditsButton, "Button_FreeCredits");
            MenuButton(gui.PanelPromoButton, "Button_Promo");
            // The dashboard's weather view: the protection the weather asks for, and the way to switch on the GPS.
            var dashboard = ((GameObject)Resources.Load("Prefabs/GUI/Panel_Dashboard_V2")).GetComponent<DashBoard>();
            dashboard.WeatherPref = Prefab("WeatherPref");
            var weather = dashboard.WeatherPref.AddComponent<DashboardWeatherGui>();
            WireAll(weather);
            BindActions(weather);
            // Its GPS button is on the panel that CreateView hides once the GPS is on.
            weather.transform.Find("Button_EnableGps").SetParent(weather.EnableGpsPanel.transform, false);
            // The view anchors its panel to the dashboard's widget that holds it.
            dashboard.Panels.AddComponent<UIWidget>();
            // The dashboard's toggles at the bottom open their views (in place of the action buttons BindActions made).
            foreach (var (toggle, action) in new[] { (dashboard.StartRoadMapButton, "ActionOpenRoadmap"), (dashboard.StartSocialButton, "ActionOpenFacebook"),
                (dashboard.StartSettingsButton, "ActionOpenSettings"), (dashboard.StartCreditsButton, "ActionOpenCredits"), (dashboard.StartWeatherButton, "ActionOpenWeather") })
            {
                UnityEngine.Object.DestroyImmediate(dashboard.transform.Find("Button_" + action.Substring("Action".Length)).gameObject);
                toggle.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(dashboard, action));
            }
            // The frog's customisation bubbles: each grows out of its part of the frog, and its button opens that category.
            var customization = root.GetComponentInChildren<CustomizationGuiController>(true);
            FrogBubble(customization.EyeColor, "EyeColor", ItemCategory.CustomizeEyeColor, ItemCategory.EventEyeColor);
            FrogBubble(customization.BodyColor, "BodyColor", ItemCategory.CustomizeColor, ItemCategory.EventBodyColor);
            FrogBubble(customization.Clothes, "Clothes", ItemCategory.CustomizeSuits, ItemCategory.EventSuit);
            FrogBubble(customization.Hat, "Hat", ItemCategory.Hat, ItemCategory.EventHat);
            FrogBubble(customization.Glasses, "Glasses", ItemCategory.Glasses, ItemCategory.EventGlasses);
            // The illness challenge's countdown (WeatherClothProtectionTimerGUI): on the customisation button while the menu is
            // closed (from where the illness icon flies to the hygiene button when it is lost), and on the frog's button
            // while the customisation pre-inventory is open.
            ClothProtectionTimer(menu.PanelCustomization, false).SpawnIllnessToHygieneAnimation = true;
            ClothProtectionTimer(menu.ButtonCustomizationFrog, true);
            // The weather notification: a panel shown for a few seconds when the weather turns.
            var notification = gui.WeatherNotificationInstance;
            notification.NotificationPanel = Child(notification.gameObject, "WeatherNotification");
            notification.NotificationPanel.AddComponent<UIPanel>();
            notification.NotificationPanel.SetActive(false);
            // The weather the frog lives in, as the player sees it.
            WeatherSystem.OnWeatherChanged += (weather, instant) =>
            {
                if (weather != null && weather.CurrentWeather != null) Console.WriteLine("Host: t=" + Time.time.ToString("0.0") + "s weather "
                    + weather.CurrentWeather.Condition + ", " + weather.CurrentWeather.Temperature + " °C");
            };
            // The clothes of Items.xml in the item bundle, which ItemController hangs into the frog's slots.
            foreach (string cloth in new[] { "Pref_StrawHat", "Pref_WoolCap", "Pref_SkiGoggles", "Pref_RainCoat_Spine", "Pref_RainCoat_Hip" })
                Resources.Register(cloth, Prefab(cloth));
            // The surroundings' bubbles, one for each size at each universal slot of the stage: their buttons
            // (Button_CustomizationLevelMiddle/Big, named by the bubble) open that size's items for the slot.
            var levelBubble = Prefab("CustomizationLevelBubble");
            levelBubble.AddComponent<LineRenderer>();
            var bubble = levelBubble.AddComponent<CustomizationLevelPrefabBubble>();
            bubble.Button = Child(levelBubble, "Button_CustomizationLevel");
            bubble.Button.AddComponent<BoxCollider>();
            bubble.Button.AddComponent<CustomizationButtons>();
            bubble.Button.AddComponent<TweenBubbles>();
            bubble.IconSprite = Child(bubble.Button, "Icon").AddComponent<UISprite>();
            // Its "new" badge (NewIndicator) is told the bubble's category.
            var badge = Child(bubble.Button, "NewIndicator").AddComponent<NewIndicator>();
            badge.CurrentCategories = new ItemCategory[0];
            badge.ChildObjects = new[] { Child(badge.gameObject, "New").transform };
            bubble.Target = Child(levelBubble, "Target");
            customization.BubblePrefab = levelBubble;
            // InitBubble places a bubble at its slot's screen point in pixels from the lower left corner (less a screen's width on
            // the right): the panels that hold them are anchored at the screen's lower left and lower right corners.
            customization.ParentPanelAnchorLeft.transform.localPosition = ScreenAnchor(-1f, -1f);
            customization.ParentPanelAnchorRight.transform.localPosition = ScreenAnchor(1f, -1f);
            // The scenery of the surroundings' items (Items.xml) in the environment bundle, which their slot puts up.
            foreach (string scenery in new[] { "Mushroom_Pref", "Tree_Pref" })
                Resources.Register(scenery, Prefab(scenery));
            // The effects at a slot that takes a middle or big item.
            var environment = ((GameObject)Resources.Load("Prefabs/GameController")).GetComponent<EnvironmentCustomizationController>();
            environment.CustomizeSlotMiddleFx = Prefab("CustomizeSlotMiddleFx");
            environment.CustomizeSlotBigFx = Prefab("CustomizeSlotBigFx");
            // Each free credits package holds the button of its own action only (the package's script has them all).
            var freeCredits = ((GameObject)Resources.Load("Prefabs/GUI/Panel_FreeCredits")).GetComponent<FreeCreditsGui>();
            foreach (var (package, action) in new[] { (freeCredits.DailyBonusPackage, "DailyBonus"), (freeCredits.FacebookLikePackage, "FacebookLike"),
                (freeCredits.FacebookConnectPackage, "FacebookConnect"), (freeCredits.FacebookInvitePackage, "Invite"),
                (freeCredits.AppOfTheDayPackage, "AppOfTheDay"), (freeCredits.SponsorPayPackage, "SponsorPay"), (freeCredits.RewardedVideoPackage, "RewardedVideo") })
                foreach (Transform child in package.transform.Cast<Transform>().ToList())
                    if (child.name.StartsWith("Button_") && child.name != "Button_" + action) UnityEngine.Object.DestroyImmediate(child.gameObject);
            // EventGuiController.Instance keeps whether the player has seen the event's start (HoliBird).
            Child(gui.gameObject, "EventGui").AddComponent<EventGuiController>();
            // The promotion panels' script (PromoGui: the items on offer, each a LocalOfferItem, the close and show buttons) and their
            // countdown to the promotion's end (PromoRemainingTime).
            var offerItem = Prefab("OfferItem");
            WireAll(offerItem.AddComponent<LocalOfferItem>());
            foreach (var (name, local) in new[] { ("Panel_Promo", false), ("Panel_LocalOffer", true) })
            {
                var panel = (GameObject)Resources.Load("Prefabs/GUI/" + name);
                var promo = panel.AddComponent<PromoGui>();
                promo.UseLocalPromotion = local;
                promo.OfferItemPrefab = offerItem;
                WireAll(promo);
                BindActions(promo);
                var time = Child(panel, "PromoRemainingTime");
                time.SetActive(false);
                var remaining = time.AddComponent<PromoRemainingTime>();
                remaining.PromoType = PromotionType.Items;
                remaining.UseLocalPromotion = local;
                remaining.PromoTime = Child(time, "PromoTime").AddComponent<UILabel>();
                time.SetActive(true);
            }
            // The app of the day's package: its button (AppOfTheDayButton) is the one of its action, and the package's own collider
            // and the button's are switched while no app is there.
            var appPackage = freeCredits.AppOfTheDayPackage.GetComponent<FreeCreditsPackageGui>();
            UnityEngine.Object.DestroyImmediate(appPackage.transform.Find("Button_AppOfTheDay").gameObject);
            appPackage.gameObject.AddComponent<BoxCollider>();
            appPackage.AppOfTheDayButton.name = "Button_AppOfTheDay";
            appPackage.AppOfTheDayButton.AddComponent<BoxCollider>();
            appPackage.AppOfTheDayButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(appPackage, "ActionAppOfTheDay"));
            // The stage exchange buttons at the screen's sides: a double tap turns the world to the next stage.
            var stageGui = root.GetComponentInChildren<StageGuiController>(true);
            StageButton(stageGui.StageExchangeButtonLeft, -1);
            StageButton(stageGui.StageExchangeButtonRight, 1);
            // The compass above them shows the way the stage faces.
            stageGui.StageDirectionGui.AddComponent<UIWidget>();
            stageGui.StageDirectionGui.AddComponent<StageDirectionGui>().CompassNeedle = Child(stageGui.StageDirectionGui, "CompassNeedle").transform;
            stageGui.StageDirectionGui.SetActive(false);
            // The world turned to another stage, as the player sees it.
            StageController.OnStageChanged += stage => Console.WriteLine("Host: t=" + Time.time.ToString("0.0") + "s stage " + stage.StageID + " (" + stage.Direction + ")");
        }

        // A customisation bubble of the frog (hidden until the customisation menu shows it): its button Button_CustomizationFrog<part>,
        // the line to the frog and the target sprite at the frog's part.
        static void FrogBubble(GameObject go, string part, ItemCategory category, ItemCategory eventCategory)
        {
            go.SetActive(false);
            go.AddComponent<LineRenderer>();
            var bubble = go.AddComponent<CustomizationFrogInventoryBubble>();
            bubble.Category = category;
            bubble.EventCategory = eventCategory;
            bubble.Button = Child(go, "Button_CustomizationFrog" + part);
            bubble.Button.AddComponent<BoxCollider>();
            bubble.Button.AddComponent<CustomizationButtons>();
            bubble.Button.AddComponent<TweenBubbles>();
            bubble.Background = Child(bubble.Button, "Background").AddComponent<UISprite>();
            bubble.Target = Child(go, "Target");
        }

        // The countdown of the illness challenge on a button: its indicator with the time label, and the protected badges.
        static WeatherClothProtectionTimerGUI ClothProtectionTimer(GameObject button, bool preInventory)
        {
            var timer = button.AddComponent<WeatherClothProtectionTimerGUI>();
            timer.FlagIsConnectedToPreInventory = preInventory;
            timer.Indicator = Child(button, "WeatherTimer");
            timer.TimeLabel = Child(timer.Indicator, "TimeLabel").AddComponent<UILabel>();
            timer.ProtectedIndicator = Child(button, "ProtectedIndicator");
            timer.NotProtectedIndicator = Child(button, "NotProtectedIndicator");
            return timer;
        }

        // A stage exchange button; each tap shows its effect at the finger.
        static void StageButton(GameObject button, int direction)
        {
            button.AddComponent<BoxCollider>();
            var stage = button.AddComponent<StageButtons>();
            stage.Direction = direction;
            stage.StageTapFx = Prefab("StageTapFx");
            stage.StageTapFx.AddComponent<ParticleSystem>();
        }
    }
}
