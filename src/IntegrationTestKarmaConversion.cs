/*
 * Test setup clears Gems and sets Karma to 10; one second after the savegame loads, it passes only
 * if karma reads 20.
 */
using UnityEngine;


public class IntegrationTestKarmaConversion : MonoBehaviour {

	void Awake ()
	{
		PlayerPrefs.DeleteKey("Gems");
		PlayerPrefs.SetInt("Karma", 10);
		LaunchController.LoadSavegame += LoadSavegame;
	}
	
	void LoadSavegame ()
	{
		Invoke("StartTest", 1f);
	}
	
	void StartTest ()
	{
		if(Player.Instance.GetKarma() == 20)
		{
			IntegrationTest.Pass();
		}
		else
		{
			IntegrationTest.Fail();
		}
	}

}
