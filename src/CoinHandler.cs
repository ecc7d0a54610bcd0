/*
 * A thrown physics coin that the player collects. ThrowCoinIntoScene sets the amount and an
 * impulse, and after the given delay it arms collection and starts the timeout. Each frame, Update
 * checks for a hit and pulses the sprite colour during bonus modes. A hit, or the end of the
 * timeout, spawns a tween reward worth coinAmount under the tagged reward panel and destroys the
 * coin.
 */
using UnityEngine;

public class CoinHandler : MonoBehaviour
{
    Vector3 startPosition;
    Vector3[] funPathPositions;

    GameObject tweenRewardPanel;
    public GameObject TweenRewardPrefab;
    GameObject tweenReward;
    int coinAmount;
    public LayerMask RayCastCoinLayer;

    /// <summary>
    /// Seconds an armed coin waits for a hit before it is collected automatically; tutorial
    /// checkpoint 6 uses 1 second instead.
    /// </summary>
    public float autoDestroyTimer = 5f;

    float distCamToFrog;
    Vector3 mousePositionInWorld;
    RaycastHit rayHit;
    Ray ray;

    bool checkGestureCoins = false;

    /// <summary>
    /// Time.time at which ActivateDestroyTimer armed the coin; both timeouts are measured from it.
    /// </summary>
    float autoDestroyTime = 0;

    public string audioClipPath;

    private UISprite sprite;
    private Color baseColor;
    private Color highlightColor;
    private float highlightAnimation = 0.0f;
    private bool highlightAnimationToggle = false;
    
	void Awake()
    {
        sprite = GetComponentInChildren<UISprite>();
        baseColor = sprite.color;
        highlightColor = new Color(1, 0.75f, 0, 1);
        tweenRewardPanel = GameObject.FindGameObjectWithTag("TweenRewardPanel");
    }

    void Update()
    {
        // During either bonus state, highlightAnimation moves back and forth between 0 and 1 at
        // one unit per second. The sprite therefore blends from its base colour to orange and back
        // over about two seconds.
        if (BonusBoostController.Instance.IsInBonusMode() || 
            BonusBoostController.Instance.DoubleCoinsInMinigames) 
        {
            // Handle highlight animation
            if (highlightAnimationToggle) 
                highlightAnimation += Time.deltaTime;
            else
                highlightAnimation -= Time.deltaTime;
            if (highlightAnimation > 1.0f) 
            {
                highlightAnimation = 1.0f;
                highlightAnimationToggle = !highlightAnimationToggle;
            }
            if (highlightAnimation < 0.0f)       
            {
                highlightAnimation = 0.0f;
                highlightAnimationToggle = !highlightAnimationToggle;
            }
            
            // Apply highlight animation
            sprite.color = Color.Lerp(baseColor, highlightColor, highlightAnimation);
        }

        if (checkGestureCoins)
        {
            // Clearing the flag and disabling the collider first means a coin pays out only once.
            if (Helpers.IsObjectHit(collider, this.name))
            {
                checkGestureCoins = false;
                GetComponent<BoxCollider>().enabled = false;
                GiveCoins();
                StageController.Instance.TimeOutTime = System.DateTime.Now;
                SoundController.Instance.PlayOneShot(audioClipPath, SoundController.SoundLayer.Fx);
            }
            else
            {
                if (FirstThreeMinutesController.Instance.IsInTutorial() && FirstThreeMinutesController.Instance.CurrentCheckPoint == 6)
                {
                    // In tutorial checkpoint 6 the coin is collected after 1 second; otherwise it
                    // waits autoDestroyTimer seconds (5 by default).
                    if (Time.time - autoDestroyTime > 1.0f)
                    {
                        GiveCoinsAfterEndOfTime();
                    }
                }
                else
                {
                    if (Time.time - autoDestroyTime > autoDestroyTimer)
                    {
                        GiveCoinsAfterEndOfTime();
                    }
                }
            }
        }
    }

    void GiveCoinsAfterEndOfTime()
    {
        checkGestureCoins = false;
        SoundController.Instance.PlayOneShot(audioClipPath, SoundController.SoundLayer.Fx);
        // A random 0.1–0.5 s reward delay staggers coins that time out in the same frame.
        GiveCoins(UnityEngine.Random.Range(0.1f, 0.5f));
    }

    /// <summary>
    /// Throws the coin into the scene
    /// </summary>
    public void ThrowCoinIntoScene(int amount, float delay = 0)
    {
        coinAmount = amount;
        // Random impulse: sideways -7 to 7, upward 30 to 35, forward 2 to 3.
        Vector3 throwForce = new Vector3(Random.Range(-7f, 7f), Random.Range(30f, 35f), Random.Range(2f, 3f));
        GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
        GetComponent<Rigidbody>().AddForce(throwForce, ForceMode.Impulse);
        // Collection and timeout stay disarmed until the delay ends, so a coin cannot be picked up
        // mid-throw before then.
        Invoke("ActivateDestroyTimer", delay);
    }

    void ActivateDestroyTimer()
    {
        checkGestureCoins = true;
        autoDestroyTime = Time.time;
    }

    void OnCollisionEnter(Collision coll)
    {
        if (coll.transform.tag == "Platform")
        {
            SoundController.Instance.PlayOneShot(audioClipPath, SoundController.SoundLayer.Fx);
        }
    }

    public void GiveCoins(float delay = 0)
    {
        tweenReward = NGUITools.AddChild(tweenRewardPanel, TweenRewardPrefab) as GameObject;
        // Converts the coin's world position to viewport (0–1) coordinates and scales them to UI
        // pixels. For example, x 0.5 on a 1080-wide screen with factor 1 gives 540.
        Vector3 itemPosition = Camera.main.WorldToViewportPoint(transform.position);
        itemPosition.x *= UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
        itemPosition.y *= UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;
        tweenReward.GetComponent<TweenRewardAnimation>().InitRewardAnimation (RewardType.Coins, itemPosition, coinAmount, false, delay);
        // The reward is registered in SceneRewardsController.currentActiveRewards before the coin
        // destroys itself.
        SceneRewardsController.currentActiveRewards.Add(tweenReward);
        Destroy();
    }

    /// <summary>
    /// Cleanup
    /// </summary>
    void Destroy()
    {
        // Destroys the whole coin GameObject, not only this component.
        Destroy(this.gameObject);
    }
	}
