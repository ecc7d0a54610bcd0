/*
 * Fills one category tile in the achievement overview and, on click, asks the
 * AchievementCategoryGui on the stored parent object to open that category.
 */
using System;
using UnityEngine;

public class AchievementCategoryPrefab : MonoBehaviour {
	
	public UISprite Background;
	public UISprite BackgroundTexture;

	public UILabel Title;
	public UISprite Icon;

	public GameObject CounterPanel;
	public GameObject NewPanel;

	public UILabel NewCounterLabel;
	public UILabel CounterLabel;

	private GameObject achievementCategoryGui;
	private AchievementType achievementType;

	/// <summary>
	/// parentPanel must carry an AchievementCategoryGui, because the click handler looks it up
	/// there.
	/// </summary>
	public void InitAchievementCategoryPrefab (GameObject parentPanel ,AchievementType achievementT, String iconSpriteName, String counter) {
		achievementCategoryGui = parentPanel;
		achievementType = achievementT;
        Title.text = Localization.Get("Achievement." + achievementT);

		Icon.spriteName = iconSpriteName;
		Icon.MakePixelPerfect ();

		int openAchievments = AchievementController.Instance.CountOpenAchievementRewards (achievementType);

		// Any unclaimed reward in the category switches the tile to the earned look with a "+N"
		// badge; only with none does it show the passed solved/total counter string.
		if (openAchievments > 0) {
			Background.spriteName = "bgEarnedAchievement";
			BackgroundTexture.color = new Color (255.0f/255.0f, 215.0f/255.0f, 82.0f/255.0f);
			Title.effectColor = new Color (165.0f/255.0f, 38.0f/255.0f, 0.0f);

			NewPanel.SetActive (true);

			NewCounterLabel.text = "+" + openAchievments;
		} else {
			Background.spriteName = "bgAchievement";
			BackgroundTexture.color = new Color (219.0f/255.0f, 105.0f/255.0f, 214.0f/255.0f);
			Title.effectColor = new Color (156.0f/255.0f, 37.0f/255.0f, 129.0f/255.0f);

			CounterPanel.SetActive (true);

			CounterLabel.text = "" + counter;
		}
	}

	/// <summary>
	/// NGUI sends OnClick to this component when the tile's collider is clicked.
	/// </summary>
	void OnClick () {
		ActionOpenAchievementCategory ();
	}
	
	private void ActionOpenAchievementCategory () {
		achievementCategoryGui.GetComponent<AchievementCategoryGui> ().OpenAchievements (achievementType);
	}
}
