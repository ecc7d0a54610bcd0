/*
 * Spawns coin rewards from a bag, either when the player clicks the bag or after a timeout.
 * SetCoinAmount must run before collection, since GiveCoins reads the split it stores: coins of
 * one fixed value plus one remainder coin. Update raycasts mouse clicks from the menu camera and
 * also watches elapsed time. GiveCoins throws the coins into the scene with staggered delays,
 * registers them with SceneRewardsController and destroys the bag.
 */
using UnityEngine;
using System.Linq;
using System;

public class CoinBag : MonoBehaviour {

    #region Public fields
    public int SecondsToDisapear;
    public GameObject CoinbagCoins;
    #endregion

    #region Private fields
    /// <summary>
    /// Wall-clock time from DateTime.Now, so the timeout does not depend on Time.timeScale.
    /// </summary>
    private DateTime initTime;
    private bool isCollected;
    private int coinAmount;
    public GameObject TweenRewardPrefab;
    private GameObject tweenReward;
    private Vector3 mousePositionInWorld;
    private Ray ray;
    private RaycastHit hit;
    public LayerMask RayCastRewardLayer;
    private int valueForScene;
    private int coinsWithNormalValue;
    private int remainingValue;
    #endregion

    #region Private constants
    /// <summary>
    /// Coin values for each tier, chosen by SetCoinAmount.
    /// </summary>
    private int dividedBy200 = 200;
    private int dividedBy100 = 100;
    private int dividedBy25 = 25;
    private int dividedBy10 = 10;
    private int dividedBy5 = 5;
    private int dividedBy2 = 2;
    private int dividedBy1 = 1;
    #endregion

    #region MonoBehaviour
    private void Awake() 
    {
        initTime = DateTime.Now;
    }

    private void Update() 
    {
        // We only check for input if the reward isn't collected yet
        if (!isCollected)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // The click is projected to the camera's distance from the frog, and the ray runs
                // from the camera through that point.
                float distance = Helpers.VectorDistance(MenuCamera.Instance.transform.position, FrogIk.Instance.transform.position);
                mousePositionInWorld = MenuCamera.Instance.camera.ViewportToWorldPoint(new Vector3(Input.mousePosition.x / Screen.width,
                                                          Input.mousePosition.y / Screen.height, distance));

                ray = new Ray(MenuCamera.Instance.transform.position, mousePositionInWorld - MenuCamera.Instance.transform.position);


                // Hits are limited to 25 units and RayCastRewardLayer, then must also be on layer
                // 11, have "Coin" in the name and belong to this bag's own object.
                if (Physics.Raycast(ray, out hit, 25, RayCastRewardLayer))
                {
                    if (hit.collider.gameObject.layer == 11)
                    {
                        if (hit.collider.name.Contains("Coin") && hit.collider.gameObject == gameObject)
                        {            
                            isCollected = true;
                            collider.enabled = false;
                            GiveCoins();
                        }
                    }
                }
            }

            // During the tutorial the bag pays out after one second; otherwise after
            // SecondsToDisapear.
            if (FirstThreeMinutesController.Instance.IsInTutorial())
            {
                if (DateTime.Now.Subtract(initTime).TotalSeconds > 1)
                    GiveCoins();
            }
            else
            {
                if (DateTime.Now.Subtract(initTime).TotalSeconds > this.SecondsToDisapear)
                    GiveCoins();
            }
        }
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Sets the amount of coins received after collecting the collectable. The amount
    /// is split into coins of a fixed value for the scene plus one coin holding the remainder.
    /// </summary>
    /// <param name="amount">randomized amount</param>
    public void SetCoinAmount(int amount)
    {
        coinAmount = amount;

        // Tiers by total: 730 is over 500, giving three coins of 200 plus one coin of 130; 40
        // falls in the over-25 tier, giving four coins of 10 and no remainder coin.
        if (coinAmount > 500)
        {
            remainingValue = coinAmount % dividedBy200;
            coinsWithNormalValue = coinAmount / dividedBy200;
            valueForScene = dividedBy200;
        }
        else if (coinAmount > 300)
        {
            remainingValue = coinAmount % dividedBy100;
            coinsWithNormalValue = coinAmount / dividedBy100;
            valueForScene = dividedBy100;
        }
        else if (coinAmount > 50)
        {
            remainingValue = coinAmount % dividedBy25;
            coinsWithNormalValue = coinAmount / dividedBy25;
            valueForScene = dividedBy25;
        }
        else if (coinAmount > 25)
        {
            remainingValue = coinAmount % dividedBy10;
            coinsWithNormalValue = coinAmount / dividedBy10;
            valueForScene = dividedBy10;
        }
        else if (coinAmount > 10)
        {
            remainingValue = coinAmount % dividedBy5;
            coinsWithNormalValue = coinAmount / dividedBy5;
            valueForScene = dividedBy5;
        }
        else if (coinAmount > 5)
        {
            remainingValue = coinAmount % dividedBy2;
            coinsWithNormalValue = coinAmount / dividedBy2;
            valueForScene = dividedBy2;
        }
        else
        {
            // Amounts of 5 or less become that many coins of 1; zero or a negative amount gives no
            // coins.
            remainingValue = coinAmount % dividedBy1;
            coinsWithNormalValue = coinAmount / dividedBy1;
            valueForScene = dividedBy1;
        }
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Throws coins into the scene, depending on which amount of coins should be distributed within the scene.
    /// After spawning the coins, the bag is destroyed.
    /// </summary>
    private void GiveCoins()
    {
        // Setting isCollected stops Update from collecting again; both the click and the timeout
        // paths end here.
        isCollected = true;
        GetComponent<BoxCollider>().enabled = false;

        int i = 0;
        for (i = 0; i < coinsWithNormalValue; i++)
        {
            // Each coin starts at a small random offset around the bag and is parented to the
            // world GUI spawn panel.
            GameObject _clone = (Instantiate(CoinbagCoins, transform.position + new Vector3(UnityEngine.Random.Range(-0.25f, 0.25f), UnityEngine.Random.Range(0.05f, 0.7f), UnityEngine.Random.Range(-0.05f, 0.05f)), CoinbagCoins.transform.rotation)) as GameObject;
            _clone.name = "Coin_" + i.ToString();
            _clone.transform.parent = WaterfallHills.Instance.WorldGuiSpawnPanel.transform;
            // Coin i is thrown after 0.4 * i seconds, so three coins leave at 0, 0.4 and 0.8.
            _clone.GetComponent<CoinHandler>().ThrowCoinIntoScene(valueForScene, (0.4f * i));
            SceneRewardsController.currentActiveRewards.Add(_clone);
        }

        if (remainingValue > 0)
        {
            GameObject _clone = (Instantiate(CoinbagCoins, transform.position + new Vector3(UnityEngine.Random.Range(-0.25f, 0.25f), UnityEngine.Random.Range(0.05f, 0.7f), UnityEngine.Random.Range(-0.05f, 0.05f)), CoinbagCoins.transform.rotation)) as GameObject;
            // Post-increment names the remainder coin after the last normal one (Coin_3 after
            // three coins), but its delay uses the incremented i: 0.4 * 4 = 1.6.
            _clone.name = "Coin_" + i++.ToString();
            _clone.transform.parent = WaterfallHills.Instance.WorldGuiSpawnPanel.transform;
            _clone.GetComponent<CoinHandler>().ThrowCoinIntoScene(remainingValue, (0.4f * i));
            SceneRewardsController.currentActiveRewards.Add(_clone);
        }

        Destroy();
    }

    /// <summary>
    /// We just simply call the destroy method on the GameObject.
    /// </summary>
    private void Destroy()
    {
        Destroy(this.gameObject);
    }
    #endregion
}
