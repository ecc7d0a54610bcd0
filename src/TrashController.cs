/*
 * Spawns up to five trash sprites at jittered spots, with more trash the lower the hygiene need,
 * at most once every 240 minutes. Removing the last remaining piece drops a coin.
 * LaunchController.InitAwake must fire before removal so that the list exists. LoadValues reads
 * the saved spawn time from PlayerPrefs and then tries to spawn. SerializeValues and
 * DeserializeValues copy that PlayerPrefs string into and out of a JSON object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrashController : MonoBehaviour,ISaveController
{
	public static TrashController Instance;
	public GameObject[] TrashPrefabs;
    GameObject[] randomTrashPrefabs;
	List<GameObject> trashObjects;
	Vector3[] randomPosition;
	int[] depths;
	public GameObject TrashCoin;
	int trashCoinValue=5;
	/// <summary>
	/// Time trash was last spawned; it stays at its default until loaded, so the first check
	/// passes.
	/// </summary>
	DateTime lastTrashCoinTime;

	void Awake ()
	{
		Instance = this;
        LaunchController.InitAwake += InitAwake;
	}

	void InitAwake ()
	{
        trashObjects=new List<GameObject>();
	}

	void SetTrashDependingOnHygiene ()
	{
		float hygiene = NeedController.Instance.GetHygiene ();
		if (CanInitTrash ()) {
			InitTrash (GetCountOfTrashObjects (hygiene));
		}
	}

	int GetCountOfTrashObjects (float hygiene)
	{
		// Each 20 hygiene points removes one piece: 35 gives 4, 99 gives 1, and 100 or more gives
		// none.
		if (hygiene < 20f) {
			return 5;
		} else if (hygiene < 40f) {
			return 4;
		} else if (hygiene < 60f) {
			return 3;
		} else if (hygiene < 80f) {
			return 2;
		} else if (hygiene < 100f) {
			return 1;
		} else {
			return 0;
		}
	}

	void InitTrash (int count)
	{		
		trashObjects=new List<GameObject>();
        // Assigns the same array, so the shuffle reorders TrashPrefabs itself; the array needs at
        // least count prefabs.
        randomTrashPrefabs = TrashPrefabs;
        ShuffleTrashObjects(randomTrashPrefabs);
		randomPosition =new Vector3[5];
		// Five base positions each get a small random offset in x and z, and a distinct tiny y
		// that later sets the draw depth.
		randomPosition[0]=new Vector3 (-0.65f + UnityEngine.Random.Range (-0.15f, 0.15f), 0.0001f, -4.4f + UnityEngine.Random.Range (-0.1f, 0.1f));
		randomPosition[1]=new Vector3 (0.45f + UnityEngine.Random.Range (-0.1f, 0.1f), 0.0002f, -4.5f + UnityEngine.Random.Range (-0.1f, 0.1f));
		randomPosition[2]=new Vector3 (-0.53f + UnityEngine.Random.Range (-0.1f, 0.1f), 0.0003f, -4.8f + UnityEngine.Random.Range (-0.1f, 0.1f));
		randomPosition[3]=new Vector3 (-0.63f + UnityEngine.Random.Range (-0.1f, 0.1f), 0.0004f, -5.2f + UnityEngine.Random.Range (-0.1f, 0.1f));
		randomPosition[4]=new Vector3 (0.5f + UnityEngine.Random.Range (-0.1f, 0.1f), 0.0005f, -5.3f + UnityEngine.Random.Range (-0.1f, 0.1f));
		Helpers.Shuffle(randomPosition);
		depths=new int[5];
		for (int i=0; i<5; i++) {
			// After shuffling, each slot's depth follows its y, so the position at y 0.0003 draws
			// at depth 2 wherever it lands.
			if (randomPosition[i].y == 0.0001f) {
				depths[i]=0;
			} else if (randomPosition[i].y == 0.0002f) {
				depths[i]=1;
			} else if (randomPosition[i].y == 0.0003f) {
				depths[i]=2;
			} else if (randomPosition[i].y == 0.0004f) {
				depths[i]=3;
			} else if (randomPosition[i].y == 0.0005f) {
				depths[i]=4;
			} 
		}
        for (int i = 0; i < count; i++)
        {
            GameObject trashPrefab = Instantiate(randomTrashPrefabs[i], randomPosition[i], Quaternion.identity) as GameObject;
            trashPrefab.transform.parent = WaterfallHills.Instance.WorldGuiSpawnPanel.transform;
            trashPrefab.GetComponentInChildren<UISprite>().depth = depths[i];
            // Names are unique within a spawn round, and RemoveTrashObject matches on them.
            trashPrefab.name = "Trash_" + i;
            trashObjects.Add(trashPrefab);
        }
	}

    void ShuffleTrashObjects(GameObject[] list)
    {
        int n = list.Length;
        while (n > 1)
        {
            n--;
            // Fisher–Yates shuffle: the int Range excludes its upper bound, so k runs from 0 to n.
            int k = UnityEngine.Random.Range(0, n+1);
            GameObject value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

	public void RemoveTrashObject (GameObject go)
	{
		for (int i=0; i<trashObjects.Count; i++) {
			if (trashObjects [i].name == go.name) {
                // The coin drops only when the list is down to this one piece, meaning all trash
                // has been cleared.
                if (trashObjects.Count == 1)
                {
                    GiveTrashCoins(go.transform.position);
                }
                Destroy (go);
			  	trashObjects.RemoveAt (i);
			}
		}
	}
	public void RemoveAllTrashObjects()
	{
        if (trashObjects != null)
        {
            for (int i = 0; i < trashObjects.Count; i++)
            {
                Destroy(trashObjects[i]);
            }
            trashObjects.Clear();
        }
	}

	bool CanInitTrash ()
	{
		if (DateTime.Now.Subtract (lastTrashCoinTime).TotalMinutes > 240) {
			// Passing the check also restarts the 240-minute wait.
			lastTrashCoinTime = DateTime.Now;
			return true;
		}
		return false;
	}

	void GiveTrashCoins (Vector3 position)
	{
        SceneRewardsController.Instance.DropSingleCoinReward(TrashCoin, Player.Instance.GetCoinValue(trashCoinValue), "TrashCoin", position, TrashCoin.transform.rotation, 0);
	}

	public void SaveValues ()
	{
		JSONObject json = new JSONObject (JSONObject.Type.OBJECT);
		// Saved as a Unix timestamp; LoadValues converts it back.
		json.AddField ("lastTrashRewardTime", Helpers.UnixTimestampFromDateTime (lastTrashCoinTime));
		PlayerPrefs.SetString ("Trash", json.ToString ());
	}


	public void LoadValues(bool afterPause =false)
	{
		string data = PlayerPrefs.GetString ("Trash", string.Empty);
		if (!string.IsNullOrEmpty (data)) {
			JSONObject json = new JSONObject (data, -2, false, false);
			JSONObject _lastTrashCoinTime= json.GetField ("lastTrashRewardTime");
			if (_lastTrashCoinTime != null) {
				lastTrashCoinTime = Helpers.TimeFromUnixTimestamp ((int)_lastTrashCoinTime.n);
			}
		}
        // No trash spawns during the tutorial, a timebreaker or a toy session, and the spawn wait
        // is not consumed then either.
        if (!FirstThreeMinutesController.Instance.IsInTutorial() && !TimebreakerController.Instance.GetIsInTimebreaker() && !ToyController.Instance.PlayingWithToySession)
        {
            SetTrashDependingOnHygiene();
        }
	}


    public void SerializeValues (ref JSONObject json)
    {
        // URL escaping lets the saved JSON string sit as one field value; DeserializeValues
        // reverses it into PlayerPrefs but does not reload.
        json.AddField ("Trash", WWW.EscapeURL (PlayerPrefs.GetString ("Trash", string.Empty)));
    }
 
    public void DeserializeValues (JSONObject json)
    {
        if (json.HasField ("Trash"))
        {
            PlayerPrefs.SetString ("Trash", WWW.UnEscapeURL (json.GetField ("Trash").str));
        }
    }
}
