/*
 * Test marks the changelog as seen, then one second after init uses an unlocked, unique minigame
 * item with ID 18002, tagged with the Worm minigame.
 */
using UnityEngine;

public class IntegreationTestWhackAWorm : MonoBehaviour {

	void Awake ()
	{
		// hide changelog
		PlayerPrefs.SetInt("ChangeLogSeen", CurrentBundleVersion.Version);
		LaunchController.InitAwake += InitAwake;
	}
	
	void InitAwake ()
	{
		Invoke("StartTest", 1f);
	}

	void StartTest()
	{
		Item useItem = new Item();
        useItem.ID = 18002;
        useItem.Locked = false;
        useItem.IsUnique = true;
        useItem.Category = ItemCategory.Minigame;
        useItem.ToyItem = new ToyItem();
        useItem.ToyItem.MiniGame = MiniGame.Worm;
		
		Player.Instance.UseItem(useItem, false);
	}

}
