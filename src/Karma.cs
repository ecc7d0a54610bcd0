/*
 * Handles a karma pickup that pays out when its heart collider is clicked or after
 * SecondsToDisapear seconds. Update raycasts mouse clicks from the menu camera. GiveKarma then
 * spawns a reward tween in the UI panel tagged TweenRewardPanel, registers it and destroys the
 * pickup. The amount comes from SetKarmaAmount and stays zero if it is never called.
 */
using System;
using UnityEngine;

//This class handles the karma collectable
public class Karma : MonoBehaviour
{

    #region Public fields
    public int SecondsToDisapear;
    private DateTime initTime;
    private bool isCollected;
    private int karmaAmount;
    private GameObject tweenRewardPanel;
    public GameObject TweenRewardPrefab;
    private GameObject tweenReward;
    private Vector3 mousePositionInWorld;
    private Ray ray;
    private RaycastHit hit;
    public LayerMask RayCastRewardLayer;
    #endregion

    #region SoundEffect
    public string AudioClipPath;
    #endregion

    private void Awake()
    {
        this.initTime = System.DateTime.Now;
        // Looked up once here and used as the parent of every reward tween.
        this.tweenRewardPanel = GameObject.FindGameObjectWithTag("TweenRewardPanel");
    }

    private void Update()
    {
        // We only check for input if the reward isn't collected yet
        if (!isCollected)
        {
            if (Input.GetMouseButtonDown(0))
            {
                float distance = Helpers.VectorDistance(MenuCamera.Instance.transform.position, FrogIk.Instance.transform.position);
                mousePositionInWorld = MenuCamera.Instance.camera.ViewportToWorldPoint(new Vector3(Input.mousePosition.x / Screen.width,
                                                          Input.mousePosition.y / Screen.height, distance));

                ray = new Ray(MenuCamera.Instance.transform.position, mousePositionInWorld - MenuCamera.Instance.transform.position);


                if (Physics.Raycast(ray, out hit, 25, RayCastRewardLayer))
                {
                    if (hit.collider.gameObject.layer == 11)
                    {
                        // The hit collider is compared with this object's own collider, so a child
                        // collider does not count.
                        if (hit.collider == collider && hit.collider.name.Contains("Heart"))
                        {
                            isCollected = true;
                            collider.enabled = false;
                            GiveKarma();
                            // Sound plays only on a click; the timeout path below gives karma
                            // silently.
                            SoundController.Instance.PlayOneShot(AudioClipPath, SoundController.SoundLayer.Fx, 0f, 1f, 0f, false);
                        }
                    }
                }
            }

            if (System.DateTime.Now.Subtract(initTime).TotalSeconds > SecondsToDisapear)
            {
                isCollected = true;
                GiveKarma();
            }
        }
    }

    /// <summary>
    /// Gives the amount of karma to the player. The amount of karma is already
    /// randomized and won't be modified anymore. After we gave the karma, we remove
    /// the karma GameObject from the scene.
    /// </summary>
    private void GiveKarma()
    {
        this.tweenReward = NGUITools.AddChild(tweenRewardPanel, TweenRewardPrefab);
        // Viewport coordinates run from 0 to 1; scaling by screen size times the UI offset factors
        // gives panel positions, so x 0.5 on a 1920-wide screen with factor 1 becomes 960.
        Vector3 rewardScreenPosition = Camera.main.WorldToViewportPoint(transform.position);
        rewardScreenPosition.x *= UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
        rewardScreenPosition.y *= UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;
        tweenReward.GetComponent<TweenRewardAnimation>().InitRewardAnimation(RewardType.Karma, rewardScreenPosition, this.karmaAmount, false, 0, false);
        SceneRewardsController.currentActiveRewards.Add(tweenReward);

        Destroy();
    }

    private void Destroy()
    {
        Destroy(gameObject);
    }
    
    public void SetKarmaAmount(int amount)
    {
        this.karmaAmount = amount;
    }
}
