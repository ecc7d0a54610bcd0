/*
 * A clickable XP star. ThrowXpIntoScene stores the amount and launches the star with a fixed
 * velocity change, then Update waits for a left click whose ray hits this star's own collider, or,
 * outside the tutorial, for its lifetime to run out. Either path marks it collected and calls
 * GiveXp, which plays a sound, spawns a reward animation on the tagged panel at the star's screen
 * position and destroys the star.
 */
using UnityEngine;
using System;


public class XpStar : MonoBehaviour
{
    public int SecondsToDisapear;
    public bool IsBonusStar;

    /// <summary>
    /// Wall-clock time taken in Awake; the lifetime check in Update measures from it, not from the
    /// throw.
    /// </summary>
    private DateTime initTime;
    /// <summary>
    /// Set on click or timeout so later frames skip both the click test and the timeout.
    /// </summary>
    private bool isCollected;
    private int xpAmount;
    private GameObject tweenRewardPanel;
    public GameObject TweenRewardPrefab;

    private GameObject tweenReward;

    private Vector3 mousePositionInWorld;
    private Ray ray;
    private RaycastHit hit;

    public LayerMask RayCastRewardLayer;

    public string AudioClipStarFlyUp;

    void Awake()
    {
        initTime = DateTime.Now;
        tweenRewardPanel = GameObject.FindGameObjectWithTag("TweenRewardPanel");
    }

    void Update()
    {
        if (!isCollected)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // The camera-to-frog distance is used as the viewport depth, so a click maps to a
                // point on a plane at the frog's distance; a click at screen centre lands on the
                // view axis at that depth.
                float distanceMouseTouch;
                distanceMouseTouch = Helpers.VectorDistance(
                    MenuCamera.Instance.transform.position,
                    FrogIk.Instance.transform.position);

                mousePositionInWorld = MenuCamera.Instance.camera.ViewportToWorldPoint(
                    new Vector3(Input.mousePosition.x / Screen.width,
                    Input.mousePosition.y / Screen.height,
                    distanceMouseTouch)
                );

                // Only the direction from the camera through that point matters; the raycast caps
                // the length at 25 units.
                ray = new Ray(MenuCamera.Instance.transform.position,
                    mousePositionInWorld - MenuCamera.Instance.transform.position);

                //start raycast testing

                if (Physics.Raycast(ray, out hit, 25, RayCastRewardLayer))
                {
                    // The hit must be this star's own collider, on layer 11, with Star in its
                    // name, so a click on another star collects only that one.
                    if (hit.collider == collider && hit.collider.gameObject.layer == 11 && hit.collider.name.Contains("Star"))
                    {
                        isCollected = true;
                        collider.enabled = false;
                        if (FirstThreeMinutesController.Instance.IsInTutorial())
                        {
                            FingerAnimationController.Instance.RemoveFingerAnimation();
                        }
                        GiveXp();
                    }
                }
            }

            // In the tutorial the star never times out and stays until clicked.
            if (FirstThreeMinutesController.Instance.IsInTutorial())
            {
                return;
            }

            // With SecondsToDisapear at 5, once more than 5 seconds have passed since Awake, the
            // star is collected automatically and still grants its XP.
            if (DateTime.Now.Subtract(initTime).TotalSeconds > SecondsToDisapear)
            {
                isCollected = true;
                GiveXp();
            }
        }
    }

    public void ThrowXpIntoScene(int amount, float delay = 0f)
    {
        SetXpAmount(amount);
        // Assigns this star's amount to the scene counter, replacing any earlier value.
        SceneRewardsController.Instance.XpSceneCounter = amount;
        Vector3 constForce = new Vector3(5, 42, -6);

        GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
        GetComponent<Rigidbody>().AddForce(constForce, ForceMode.VelocityChange);
        Invoke("ShowFingerInTutorial", 1.5f);
    }

    private void ShowFingerInTutorial()
    {
        FingerAnimationController.Instance.InitFingerForXpStar(transform.position +
            new Vector3(0.15f, -0.1f, 0));
    }

    private void GiveXp()
    {
        SoundController.Instance.PlayOneShot(AudioClipStarFlyUp, SoundController.SoundLayer.Fx, 0f, 1f, 0f, false);

        tweenReward = NGUITools.AddChild(tweenRewardPanel, TweenRewardPrefab);
        var coins = Camera.main.WorldToViewportPoint(transform.position);
        // Viewport coordinates run from 0 to 1, so x at 0.5 on a 1000-pixel-wide screen with a
        // width factor of 1 becomes 500.
        coins.x *= (UIHelper.Instance.GetWidthOffsetFactor() * Screen.width);
        coins.y *= (UIHelper.Instance.GetHeightOffsetFactor() * Screen.height);
        tweenReward.GetComponent<TweenRewardAnimation>().InitRewardAnimation(RewardType.XP, coins, xpAmount, IsBonusStar, 0f, false);
        // Only regular stars go into currentActiveRewards; bonus-star animations are not tracked
        // there.
        if (!IsBonusStar)
        {
            SceneRewardsController.currentActiveRewards.Add(tweenReward);
        }
        Destroy();
    }

    /// <summary>
    /// Removes the whole star GameObject, not just this component.
    /// </summary>
    private void Destroy()
    {
        Destroy(gameObject);
    }

    public void SetXpAmount(int amount)
    {
        xpAmount = amount;
    }
}
