/*
 * Debug cheat panel in which one OnClick handler serves many buttons and acts on the clicked
 * GameObject's name. Cheats change coins, karma, quests, levels, evolution, promotions, tutorial,
 * cloud slots and upgrade slots. Several cheats save or reload game data or quit the application
 * after changing state. Clicks are ignored while the GUI lock disables the collider.
 */
using UnityEngine;
using SimpleJSON;

public class CheatButtons : MonoBehaviour {

    public GameObject CheatPanel;
    private GameObject fpsGo;
	
	void Awake() 
    {
        // Subscribes once in Awake; the GUI lock events then toggle this button's collider.
        GUIController.LockButton += new GUIController.OnGuiButtonLockHandler(LockButton);
        GUIController.UnlockButton += new GUIController.OnGuiButtonUnlockHandler(UnlockButton);
    }
    
    void LockButton()
    {
        collider.enabled = false;
    }
    
    void UnlockButton()
    {
        collider.enabled = true;
    }
	
	void OnClick()
	{
        // Locks every GUI button for 0.5 seconds against repeated taps.
        GUIController.Instance.LockButtons(0.5f);

		// The switch uses the GameObject's name, so a renamed button matches no case and does
		// nothing.
		switch (name)
		{
            case "Button_Cheat":
                CheatPanel.SetActive(true);
			break;
			
            case "Btn_Close":
                CheatPanel.SetActive(false);
			break;
			
			case "Btn_ClearSave":
			    // Marks the save for deletion on exit, then quits the application.
			    SaveController.Instance.SetDeleteOnExit();
                GUIController.Instance.QuitApplication();
			break;
			
			case "Btn_Coins_Add":
                Player.Instance.CoinsAdd(10000, Enums.AutoSaveCause.None);
			break;
			
            case "Btn_Coins_Sub":
                // Coins are removed only if the result stays above zero: with 1000 coins, 1000 -
                // 1000 = 0 fails and nothing changes.
                if (Player.Instance.GetCoins() - 1000 > 0)
                {
                    Player.Instance.CoinsRemove(1000, Enums.AutoSaveCause.None);
                }
			break;

			case "Btn_Karma_Add":
                Player.Instance.KarmaAdd(100, Enums.AutoSaveCause.None);
			break;
			
            case "Btn_Karma_Sub":
                // Same rule for karma: with exactly 10 karma, nothing is removed.
                if (Player.Instance.GetKarma() - 10 > 0)
                {
                    Player.Instance.KarmaRemove(10, Enums.AutoSaveCause.None);
                }
			break;
			
			case "Btn_Quest_Add":
				TaskQuestController.Instance.LoadNextQuest();
			break;
			
			case "Btn_Quest_Sub":
				TaskQuestController.Instance.LoadPrevoiusQuest();
			break;
			
			case "Btn_FrogAdult":
				// The evolution state is set first, then the matching evolution sequence plays and
				// the panel closes.
				LevelController.Instance.SetEvolutionState(Evolution.Adult);
				AnimationController.Instance.StartEvolutionSequence(Evolution.Adult);
                CheatPanel.SetActive(false);
			break;
			
			case "Btn_FrogBaby":
				LevelController.Instance.SetEvolutionState(Evolution.Baby);
				AnimationController.Instance.StartEvolutionSequence(Evolution.Baby);
                CheatPanel.SetActive(false);
			break;

            case "Btn_FrogKnirps":
                LevelController.Instance.SetEvolutionState(Evolution.Knirbs);
                AnimationController.Instance.StartEvolutionSequence(Evolution.Knirbs);
                CheatPanel.SetActive(false);
            break;
			
			case "Btn_LevelUp":
				LevelController.Instance.AddLevel();
                CheatPanel.SetActive(false);
			break;

			case "Btn_Level5":
				// Each level jump sets the quest, level and zero XP, saves, and then reloads game
				// data so the saved state is applied.
				TaskQuestController.Instance.SetCurrentQuest(5);
				LevelController.Instance.SetLevel(5);
				LevelController.Instance.SetCurrentXp(0);
				SaveController.Instance.Save();
				SaveController.Instance.LoadGameData(false);
                CheatPanel.SetActive(false);
			break;
			
			case "Btn_Level10":
				TaskQuestController.Instance.SetCurrentQuest(13);
				LevelController.Instance.SetLevel(10);
				LevelController.Instance.SetCurrentXp(0);
				SaveController.Instance.Save();
				SaveController.Instance.LoadGameData(false);
                CheatPanel.SetActive(false);
			break;			
			
			case "Btn_Level15":
				TaskQuestController.Instance.SetCurrentQuest(25);
				LevelController.Instance.SetLevel(15);
				LevelController.Instance.SetCurrentXp(0);
				SaveController.Instance.Save();
				SaveController.Instance.LoadGameData(false);
                CheatPanel.SetActive(false);
			break;
			
			case "Btn_Level25":
				TaskQuestController.Instance.SetCurrentQuest(56);
				LevelController.Instance.SetLevel(25);
				LevelController.Instance.SetCurrentXp(0);
				SaveController.Instance.Save();
				SaveController.Instance.LoadGameData(false);
                CheatPanel.SetActive(false);
			break;
			
			case "Btn_PromoNo":
				PromotionController.Instance.ClearPromotions();
			break;
			
			case "Btn_PromoCoins":
				PromotionController.Instance.CreatePromotion(PromotionType.Coins, GameEventType.None);
			break;
			
			case "Btn_PromoGems":
				PromotionController.Instance.CreatePromotion(PromotionType.Karma, GameEventType.None);
			break;
					
			case "Btn_PromoChristmas":
				PromotionController.Instance.CreatePromotion(PromotionType.Items, GameEventType.Promo_Christmas_2014);
			break;
					
			case "Btn_PromoNikolaus":
				PromotionController.Instance.CreatePromotion(PromotionType.Items, GameEventType.Promo_Nicholas_2014);
			break;
			
			case "Btn_SkipTutorial":
                FirstThreeMinutesController.Instance.SkipTutorial();
                CheatPanel.SetActive(false);
			break;

            case "Btn_CSave1":
                SaveController.Instance.SaveCloudSlot(1);
            break;

            case "Btn_CSave2":
                SaveController.Instance.SaveCloudSlot(2);
            break;

            case "Btn_CLoad1":
                // Loading a cloud slot is followed by quitting the application.
                SaveController.Instance.LoadCloudSlot(1);
                GUIController.Instance.QuitApplication();
            break;

            case "Btn_CLoad2":
                SaveController.Instance.LoadCloudSlot(2);
                GUIController.Instance.QuitApplication();
            break;

            case "Btn_Timebreaker":
                // Sets energy to 0 only while no timebreaker is running.
                if (!TimebreakerController.Instance.GetIsInTimebreaker())
                {
                    NeedController.Instance.Energy = 0;
                } 
            break;

            case "Btn_FreeTasks":
                // Sets quest 56, level 40 and adult state, writes PlayerPrefs to disk and quits.
                TaskQuestController.Instance.SetCurrentQuest(56);
                LevelController.Instance.SetLevel(40);
                LevelController.Instance.SetEvolutionState(Evolution.Adult);
				CheatPanel.SetActive(false);
				PlayerPrefs.Save();
				GUIController.Instance.QuitApplication();
            break;

            // Both boost-game buttons start the same BonusBoostModeMiniGameCharge intro.
            case "Btn_StartBoostGameTiming":
                CheatPanel.SetActive(false);
                BonusBoostModeMiniGameCharge.Instance.StartIntro();
            break;

            case "Btn_StartBoostGameSpeed":
                CheatPanel.SetActive(false);
                BonusBoostModeMiniGameCharge.Instance.StartIntro();
            break;

            case "Btn_UpgradeToHighestLevel":
                CheatPanel.SetActive(false);
                // Sets level 80 and adult state, and sets each hunger, hygiene and fun upgrade
                // slot to its fixed item id. It then writes PlayerPrefs and quits.
                LevelController.Instance.SetLevel(80);
                LevelController.Instance.SetEvolutionState(Evolution.Adult);
                foreach(EnvironmentCustomizationSlot slot in EnvironmentCustomizationController.Instance.EnvironmentCustomizationSlots)
                {
                    if(slot.GetEnvironmentCustomizationSlotType() == EnvironmentCustomizationSlotType.HungerUpgradeSlot)
                    {
                        EnvironmentCustomizationController.Instance.CustomizeUpgradeSlotToGivenLevel(slot, 30006);
                    }
                    if (slot.GetEnvironmentCustomizationSlotType() == EnvironmentCustomizationSlotType.HygieneUpgradeSlot)
                    {
                        EnvironmentCustomizationController.Instance.CustomizeUpgradeSlotToGivenLevel(slot, 31006);
                    }
                    if (slot.GetEnvironmentCustomizationSlotType() == EnvironmentCustomizationSlotType.FunUpgradeSlot)
                    {
                        EnvironmentCustomizationController.Instance.CustomizeUpgradeSlotToGivenLevel(slot, 32006);
                    }
                }
                PlayerPrefs.Save();
                GUIController.Instance.QuitApplication();
            break;
        }
    }

    public void ActionSetLowFps(bool low)
    {
        // 5 caps the frame rate for testing; -1 lets Unity use the platform's default rate.
        if(low)
            Application.targetFrameRate = 5;
        else
            Application.targetFrameRate = -1;
    }

    public void ActionShowFps(bool show, GameObject fpsPrefab)
    {
        if(show)
        {
            // Only the latest instance is kept in fpsGo, and hiding destroys that one.
            fpsGo = (GameObject)Instantiate(fpsPrefab);
        }
        else
        {
            Destroy(fpsGo);
        }
    }}
