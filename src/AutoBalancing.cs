using UnityEngine;

public class AutoBalancing
{
    /// <summary>
    /// Calculates the item price from a given factor and value.
    /// </summary>
    /// <returns>The item price to be multiplied by the currency coins factor or karma factor.</returns>
    /// <param name="factor">Item Price Factor.</param>
    /// <param name="value">Item Value</param>
    public static int CalcItemPrice(float factor, float value)
    {
        // Rounds to the nearest whole price, e.g. value 100 with factor 3 gives 33; a factor of 0
        // makes the division unusable.
        return (int)Mathf.Round(value / factor);
    }
	
	public static int CalcFoodUnlockPrice(float unlockFactor, int itemPrice)
	{
		return (int)Mathf.Round(unlockFactor * itemPrice);
	}
	
	public static int CalcToyUnlockPrice(float unlockFactor, int fun, int level = 0)
	{
		// One is taken off after rounding, e.g. factor 1.5 with fun 4 gives 6 - 1 = 5; level is
		// not used.
		return (int) (Mathf.Round(unlockFactor * fun) - 1);
	}
	
	public static int CalcUnlockPrice(float unlockFactor, int itemPrice)
	{
		return (int)Mathf.Round(unlockFactor * itemPrice);
	}
	
	public static int CalcMinigameUnlockPrice(float unlockFactor, int unlockLevel)
	{
		return (int)Mathf.Round(unlockFactor * unlockLevel);
	}
	
	public static int CalcSuitUnlockPrice(float unlockFactor, int itemPrice)
	{
		return (int)Mathf.Round(unlockFactor * itemPrice);
	}
	
	public static int CalcTaskXpValue(TaskDifficulty taskDifficulty, TaskType taskType, int taskCategoryValue)
	{
		// Difficulty is used as its enum number, e.g. difficulty 2 and category value 3 give 2*3*5
		// = 30.
		return  (int) taskDifficulty * taskCategoryValue * 5;
	}
	
	public static int CalcTaskSkipValue(TaskDifficulty taskDifficulty, int coinReward, float skipValueFactor, int exchangeCoinToKarma)
	{
		// The division runs in float before rounding, e.g. reward 10, factor 0.5, difficulty 2,
		// exchange 4 gives 2.5, rounded to 2.
		int karmaValue = (int)Mathf.Round(coinReward * skipValueFactor * (int)taskDifficulty / exchangeCoinToKarma);
		
		// Small results that round to zero or below still cost at least 1 karma.
		if (karmaValue <= 0)
		{
			return 1;
		}
		
		return karmaValue;
	}
	
	public static int CalcTaskXpValue(int taskCategoryValue, TaskDifficulty difficulty, int xpFactor)
	{
		// the taskCategoryValue value in the TaskData.Xml starts counting at 1,
		// therefore no -1 should be added to prevent calculation error.
		return taskCategoryValue * (int)difficulty * xpFactor;
	}
	
	public static int CalcTaskCoinReward(int taskCategoryValue, TaskDifficulty difficulty, int coinFactor)
	{
		// the taskCategoryValue value in the TaskData.Xml starts counting at 1,
		// therefore no -1 should be added to prevent calculation error.
		return taskCategoryValue * (int)difficulty * coinFactor;
	}
	
	public static Reward GetNecessarySkipValue(int wasSkippedThisManyTimes)
	{
		Reward skipValue = null;

		// The cost grows by one per earlier skip and stays at 5 from the fourth skip on.
		switch (wasSkippedThisManyTimes)
		{
		case 0:
			skipValue = new Reward(RewardType.Karma, 1);
			break;
		case 1:
			skipValue = new Reward(RewardType.Karma, 2);
			break;
		case 2:
			skipValue = new Reward(RewardType.Karma, 3);
			break;
		case 3:
			skipValue = new Reward(RewardType.Karma, 4);
			break;
		default:
			skipValue = new Reward(RewardType.Karma, 5);
			break;
		}
		return skipValue;
	}
}
