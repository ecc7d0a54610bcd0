// The parts of the UI root and of the panels loaded by name that the tutorial, the dashboard and the social jobs
// reach: added to the prefabs that the other Prefabs files build.
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        static partial void RegisterSocial()
        {
            // The frog crawls (Crawler: the tutorial's walks, which Walker hands to it while the tutorial runs).
            ((GameObject)Resources.Load("CharacterController")).GetComponentInChildren<FrogIk>(true).gameObject.AddComponent<Crawler>();
            var root = (GameObject)Resources.Load("Prefabs/UI Root v3.0");
            var tutorial = root.GetComponentInChildren<FirstThreeMinutesGuiController>(true);
            var menu = root.GetComponentInChildren<MenuAnimationHandler>(true);
            // The inventory's navigation bar (the tutorial scales it away and back, and points its finger at it) holds the
            // back button that closes the open menu (InfoBarButtons, the case Button_Back).
            tutorial.NavigationPanel.transform.SetParent(menu.InventoryPanel.transform, false);
            NamedButton<InfoBarButtons>(Child(tutorial.NavigationPanel, "Button_Back"), "Button_Back");
            // The customization button shows the weather protection's timer (WeatherClothProtectionTimerGUI: it follows the
            // illness challenges and the customization pre-inventory opening and closing).
            WireAll(Child(menu.PanelCustomization, "WeatherClothProtectionTimer").AddComponent<WeatherClothProtectionTimerGUI>());
            // A tap on the feedback bubble goes to the need's category (its onClick: FeedbackBubble.ActionGoToCategory).
            var bubble = root.GetComponentInChildren<FeedbackBubble>(true);
            bubble.BubblePanel.AddComponent<UIButton>().onClick.Add(new EventDelegate(bubble, "ActionGoToCategory"));
            // The tutorial's name panel: a tap selects its input, the keyboard's return names the frog.
            var namePanel = ((GameObject)Resources.Load("Prefabs/GUI/Panel_FirstThreeMinutesName")).GetComponent<FirstThreeMinutesNamePanel>();
            namePanel.FrognameInput.gameObject.AddComponent<BoxCollider>();
            // The input sits in the window's centre panel, which moves out of the screen once the frog is named.
            namePanel.GetComponent<TweenShopWindow>().PanelCenter = Child(namePanel.gameObject, "PanelCenter");
            namePanel.FrognameInput.transform.SetParent(namePanel.GetComponent<TweenShopWindow>().PanelCenter.transform, false);
            namePanel.FrognameInput.onSubmit.Add(new EventDelegate(namePanel, "SetFrogNameAndHideNamePanel")
                { parameters = new[] { new EventDelegate.Parameter(namePanel.FrognameInput, "value") } });
        }
    }
}
