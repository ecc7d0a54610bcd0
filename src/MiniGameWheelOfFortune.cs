/*
 * Runs a spinnable wheel-of-fortune panel on NGUI. Five contiguous angle ranges, kept as Vector2
 * start/end pairs in degrees, drive the fill sprites, the icon placement, which lights glow and
 * the random draw of the reward, so each change to a range is followed by re-chaining the fields
 * and re-placing the icons. A field can be enlarged through AdjustFillSpritesAfterClickOnIt, which
 * grows it by 36 degrees and shrinks the others so the total stays 360. Dragging builds momentum
 * that FixedUpdate applies, and a long enough swipe starts a tweened spin to a random angle inside
 * the drawn range; coroutines timed by rotationTime then swap the light animations, pay the reward
 * and restore the buttons. ResetWheelOfFortune charges the skip cost and restores the layout saved
 * when the last spin began.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Unity calls OnDisable and FixedUpdate on this component, and NGUI sends OnPress to its collider;
/// CreateView is the GUIPanelView override that builds the lights, handles and fields.
/// </summary>
public class MiniGameWheelOfFortune : GUIPanelView
{
    /// <summary>
    /// The turning part of the wheel; handles are parented to it, and its local z angle (0 to 360)
    /// is read as the wheel position for the lights, the spin target and the direction tracking.
    /// </summary>
    public GameObject DynamicWheel;
    /// <summary>
    /// Shown with the reward text when a spin ends and hidden again by
    /// SetWheelOfFortuneToStartPosition.
    /// </summary>
    public UILabel RewardMessage;
    public GameObject Arrow;
    /// <summary>
    /// Activated after each spin; its alpha shows whether another spin can be bought.
    /// </summary>
    public GameObject SkipButton;
    /// <summary>
    /// Hidden when a spin ends and shown again by ResetWheelOfFortune.
    /// </summary>
    public GameObject RescaleIcon;
    /// <summary>
    /// SkipButtonSprite and SkipButtonValue show the currency and the amount of actualReward.
    /// </summary>
    public UISprite SkipButtonSprite;
    public UILabel SkipButtonValue;

    /// <summary>
    /// Sprites and labels of the two event target fields; index 0 of InitEventTargetFields uses the
    /// first pair, any other index the second.
    /// </summary>
    public UISprite EventTargetSprite1;
    public UISprite EventTargetSprite2;
    public UILabel EventTargetLabel1;
    public UILabel EventTargetLabel2;
    /// <summary>
    /// Event item sprites are drawn from EventAtlas, plain coin sprites from GameAtlas.
    /// </summary>
    public UIAtlas EventAtlas;
    public UIAtlas GameAtlas;

    /// <summary>
    /// The prefab of a light.
    /// </summary>
    public GameObject LightPrefab;

    /// <summary>
    /// The lights.
    /// </summary>
    GameObject[] lights;

    /// <summary>
    /// The prefab of a shine.
    /// </summary>
    public GameObject ShinePrefab;

    /// <summary>
    /// The shines.
    /// </summary>
    GameObject[] shines;

    /// <summary>
    /// The prefab of a handle.
    /// </summary>
    public GameObject HandlePrefab;

    /// <summary>
    /// The forty handles created by InitHandles.
    /// </summary>
    GameObject[] handles;

    /// <summary>
    /// The fill sprites.
    /// </summary>
    public UISprite[] FillSprites;

    /// <summary>
    /// The field icons.
    /// </summary>
    public GameObject[] FieldIcons;

    /// <summary>
    /// The no wheel.
    /// </summary>
    public GameObject NoWheel;

    /// <summary>
    /// The incomplete message.
    /// </summary>
    public UILabel IncompleteMessage;

    /// <summary>
    /// Dimmed to half alpha while the wheel spins and restored after rotationTime.
    /// </summary>
    public GameObject ButtonRetry;
    public GameObject ButtonGoBackToGameOver;

    /// <summary>
    /// The enum order is the order of the fields around the wheel from 0 degrees and also their
    /// index in FillSprites and FieldIcons; FillFieldsSprites compares (int)field against those
    /// indices.
    /// </summary>
    public enum WheelOfFortuneField
    {
        Karma,
        /// <summary>
        /// Color1 and Color2 are the two event target fields, which pay coins unless a special item
        /// is active on them.
        /// </summary>
        Color1,
        Coin50,
        Color2,
        Coin25,
    };

    /// <summary>
    /// The winning range for karma.
    /// </summary>
    Vector2 WINNING_RANGE_KARMA = new Vector2(0, 18);

    /// <summary>
    /// The winning range for eventTarget1.
    /// </summary>
    Vector2 WINNING_RANGE_EVENTTARGET1 = new Vector2(18, 90);

    /// <summary>
    /// The winning range for coin50.
    /// </summary>
    Vector2 WINNING_RANGE_COIN50 = new Vector2(90, 144);

    /// <summary>
    /// The winning range for eventTarget2.
    /// </summary>
    Vector2 WINNING_RANGE_EVENTTARGET2 = new Vector2(144, 216);

    /// <summary>
    /// The winning range for coin25.
    /// </summary>
    Vector2 WINNING_RANGE_COIN25 = new Vector2(216, 360);

    /// <summary>
    /// The winning range for karma.
    /// </summary>
    Vector2 NEW_WINNING_RANGE_KARMA = new Vector2(0, 18);

    /// <summary>
    /// The winning range for eventTarget1.
    /// </summary>
    Vector2 NEW_WINNING_RANGE_EVENTTARGET1 = new Vector2(18, 90);

    /// <summary>
    /// The winning range for coin50.
    /// </summary>
    Vector2 NEW_WINNING_RANGE_COIN50 = new Vector2(90, 144);

    /// <summary>
    /// The winning range for eventTarget2.
    /// </summary>
    Vector2 NEW_WINNING_RANGE_EVENTTARGET2 = new Vector2(144, 216);

    /// <summary>
    /// The winning range for coin25.
    /// </summary>
    Vector2 NEW_WINNING_RANGE_COIN25 = new Vector2(216, 360);

    /// <summary>
    /// The scale array of the field icons.
    /// </summary>
    float[] iconsScale = new[] { 1f, 1f, 1f, 1f, 1f };

    /// <summary>
    /// Says if the MiniGameWheelOfFortune is currently in rotation.
    /// </summary>
    bool miniGameWheelOfFortuneIsInRotation;

    /// <summary>
    /// The direction of the rotation.
    /// </summary>
    int rotationDirection = -1;

    /// <summary>
    /// The start position of swipe.
    /// </summary>
    Vector3 startPosition;

    /// <summary>
    /// The end position of swipe.
    /// </summary>
    Vector3 endPosition;

    /// <summary>
    /// The start time of swipe.
    /// </summary>
    float startTime;

    /// <summary>
    /// The end time of swipe.
    /// </summary>
    float endTime;

    /// <summary>
    /// The rotation time during MiniGameWheelOfFortune is active.
    /// </summary>
    float rotationTime;

    /// <summary>
    /// The old Z rotation of the wheel.
    /// </summary>
    float oldRotationZ;

    /// <summary>
    /// The type of the reward.
    /// </summary>
    RewardType rewardType;

    /// <summary>
    /// The value of the reward.
    /// </summary>
    int rewardValue;

    /// <summary>
    /// The message of the reward.
    /// </summary>
    string rewardMessage;

    /// <summary>
    /// The status whether the wheel of fortune is pressed or not.
    /// </summary>
    bool isPressed;

    /// <summary>
    /// The delta of the wheel of fortune.
    /// </summary>
    Vector3 deltaStart;

    /// <summary>
    /// The rotate momentum.
    /// </summary>
    Vector2 rotateMomentum;

    /// <summary>
    /// The collectable event item type of the first special field.
    /// </summary>
    CollectableEventItemType collectableEventItemType1;

    /// <summary>
    /// The collectable event item type of the second special field.
    /// </summary>
    CollectableEventItemType collectableEventItemType2;

    /// <summary>
    /// The status whether the special field one is active.
    /// </summary>
    bool specialFieldOneIsActive;

    /// <summary>
    /// The status whether the special field two is active.
    /// </summary>
    bool specialFieldTwoIsActive;

    /// <summary>
    /// The index of the winning collectable item.
    /// </summary>
    int winningCollectableItemIndex = -1;

    /// <summary>
    /// The count of skip button pressed.
    /// </summary>
    int skipButtonPressedCount = 0;

    /// <summary>
    /// The actual reward.
    /// </summary>
    Reward actualReward;

    #region Methods

    /// <summary>
    /// Creates this view.
    /// </summary>
    protected override void CreateView()
    {
        // The counter is reset before InitSkipButtonValues so the first cost is looked up for
        // count zero. InitLights must run before StopWinningLightAnimation, whose DisableAllLights
        // walks the lights and shines arrays. ResetWheelOfFortune runs last because it reads the
        // actualReward set here.
        skipButtonPressedCount = 0;
        InitSkipButtonValues();
        InitLights();
        InitHandles();
        InitWheelOfFortuneDependingOnCollectableItems();
        StopWinningLightAnimation();
        // Any earlier field-cycling chain is stopped before a new one starts from Karma, so only
        // one chain changes the lights; StopCoroutine with a string only reaches coroutines
        // started with the same string, which is why both calls use the name.
        StopCoroutine("StartLightAnimationForEveryField");
        StartCoroutine("StartLightAnimationForEveryField", WheelOfFortuneField.Karma);
        ResetWheelOfFortune();
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    void OnDisable()
    {
        // Removes the drag collider's input and the lights, shines and handles that InitLights and
        // InitHandles added as children; a later CreateView creates new ones.
        collider.enabled = false;

        foreach (GameObject light in lights)
        {
            Destroy(light);
        }

        foreach (GameObject shine in shines)
        {
            Destroy(shine);
        }

        foreach (GameObject handle in handles)
        {
            Destroy(handle);
        }
    }

    /// <summary>
    /// Fixeds the update.
    /// </summary>
    void FixedUpdate()
    {               
        // Do nothing on wheel of fortune is in "rotation mode"
        if (miniGameWheelOfFortuneIsInRotation)
        {
            return;
        }

        // While a drag is held, the pointer movement since the previous fixed step becomes
        // momentum, and deltaStart is moved to the current position so each step counts only the
        // new movement.
        if (isPressed)
        {
            // Example: a 50-pixel horizontal move gives a delta of 5, which RotateWheelTo turns
            // into 1 unit of momentum.
            Vector2 delta = Input.mousePosition - deltaStart;
            RotateWheelTo(delta / 10f);
            deltaStart = Input.mousePosition;
        }

        // Momentum within 0.01 of zero is snapped to zero so the decay below does not keep
        // stepping around it.
        if (Mathf.Abs(rotateMomentum.x) <= 0.01f)
        {
            rotateMomentum.x = 0f;
        }

        if (Mathf.Abs(rotateMomentum.y) <= 0.01f)
        {
            rotateMomentum.y = 0f;
        }

        // Each fixed step moves each component 0.1 toward zero and clamps it so it cannot pass
        // zero; e.g. 0.35 becomes 0.25, 0.15, 0.05, then -0.05 is clamped to 0. With the cap of 5,
        // a full-speed spin coasts for about 50 fixed steps.
        if (rotateMomentum.x > 0.01)
        {
            rotateMomentum.x -= 0.1f;
            rotateMomentum.x = Mathf.Clamp(rotateMomentum.x, 0f, 5f);
        }
        else if (rotateMomentum.x < -0.01)
        {
            rotateMomentum.x += 0.1f;
            rotateMomentum.x = Mathf.Clamp(rotateMomentum.x, -5f, 0f);
        }

        if (rotateMomentum.y > 0.01)
        {
            rotateMomentum.y -= 0.1f;
            rotateMomentum.y = Mathf.Clamp(rotateMomentum.y, 0f, 5f);
        }
        else if (rotateMomentum.y < -0.01)
        {
            rotateMomentum.y += 0.1f;
            rotateMomentum.y = Mathf.Clamp(rotateMomentum.y, -5f, 0f);
        }

        // Caps each component at 5 degrees per fixed step, since RotateWheelTo can add any amount
        // while dragging.
        rotateMomentum.x = Mathf.Clamp(rotateMomentum.x, -5f, 5f);
        rotateMomentum.y = Mathf.Clamp(rotateMomentum.y, -5f, 5f);

        // Rotates the wheel only while it has momentum
        if (Mathf.Abs(rotateMomentum.x) >= 0.01f || Mathf.Abs(rotateMomentum.y) >= 0.01f)
        {
            // Records whether the wheel angle grew since the previous moving step;
            // StartWheelRotation uses rotationDirection to choose which way the five extra turns
            // of a spin go.
            if (oldRotationZ < DynamicWheel.transform.localEulerAngles.z)
            {
                rotationDirection = 1;
            }
            else
            {
                rotationDirection = -1;
            }

            oldRotationZ = DynamicWheel.transform.localEulerAngles.z;

            // Both components are applied as z rotations in degrees about the wheel's own
            // position, so x and y momentum simply add up.
            DynamicWheel.transform.RotateAround(DynamicWheel.transform.position, new Vector3(0f, 0f, 1f), rotateMomentum.x);
            DynamicWheel.transform.RotateAround(DynamicWheel.transform.position, new Vector3(0f, 0f, 1f), rotateMomentum.y);
            // After the wheel moves, the icons are re-placed at their field midpoints and each
            // icon's collider object is rotated against the wheel angle.
            SetSpriteRotationAndColliderAfterSelectOne();
            for (int i = 0; i < FieldIcons.Length; ++i)
            {
                var rotation = FieldIcons[i].GetComponentInChildren<Collider>().gameObject.transform.localEulerAngles;
                FieldIcons[i].GetComponentInChildren<Collider>().gameObject.transform.localEulerAngles = rotation - DynamicWheel.transform.localEulerAngles;
            }
        }
    }

    /// <summary>
    /// Rotate the wheel by delta.
    /// </summary>
    void RotateWheelTo(Vector2 delta)
    {
        // The sign of the added momentum flips by screen half, so a drag going the same way around
        // the wheel adds momentum of the same sign on the top or bottom half (x) and on the right
        // or left half (y); each component is divided by 5.
        if (Input.mousePosition.y > Screen.height / 2)
            rotateMomentum.x += -delta.x / 5f;
        else
            rotateMomentum.x += delta.x / 5f;

        if (Input.mousePosition.x > Screen.width / 2)
            rotateMomentum.y += delta.y / 5f;
        else
            rotateMomentum.y += -delta.y / 5f;
    }

    /// <summary>
    /// Rotate the wheel by angle.
    /// </summary>
    void RotateWheelBy(float byAngle)
    {
        // iTween.RotateBy counts the amount in full turns, so byAngle is a number of revolutions,
        // and easeOutSine over rotationTime slows the wheel to a stop. Each icon's collider object
        // gets the opposite rotation with the same time and easing, cancelling the wheel's turn
        // for those objects.
        iTween.RotateBy(DynamicWheel, iTween.Hash("z", byAngle, "easetype", iTween.EaseType.easeOutSine, "time", rotationTime));

        // Animate Orientation Icons
        for (int i = 0; i < FieldIcons.Length; ++i)
        {
            iTween.RotateBy(FieldIcons[i].GetComponentInChildren<Collider>().gameObject, iTween.Hash("z", -byAngle, "easetype", iTween.EaseType.easeOutSine, "time", rotationTime));
        }
    }

    /// <summary>
    /// Raises the press event.
    /// </summary>
    /// <param name="pressed">If set to <c>true</c> pressed.</param>
    void OnPress(bool pressed)
    {
        // isPressed and deltaStart are updated even during a spin, but FixedUpdate returns early
        // in that state, so the drag has no effect until the spin ends.
        isPressed = pressed;
        deltaStart = Input.mousePosition;

        if (!miniGameWheelOfFortuneIsInRotation)
        {
            // Records the start of the touch
            if (pressed)
            {
                // Position and time of the press are kept so the release can measure the swipe
                // length, and the press duration later sets rotationTime.
                startPosition = Input.mousePosition;
                startTime = Time.time;
            }
            else // Rotate the wheel of fortune 
            {
                endPosition = Input.mousePosition;
                endTime = Time.time;

                // Only a release more than 100 pixels from the press point starts a spin; shorter
                // drags just leave the momentum from FixedUpdate to decay.
                if (CheckSwipeDistanceBeforeStartWheelRotation())
                {
                    StartWheelRotation();
                }
            }
        }
    }

    /// <summary>
    /// Inits the lights.
    /// </summary>
    void InitLights()
    {
        // Twenty lights and shines are spaced 18 degrees apart over the full circle; they are
        // children of this panel, not of the wheel, so they stay fixed while it turns. Light i is
        // set to -18·i degrees, which EnableLightsOfSelectedField reads back as position 18·i,
        // with light 0 as 360.
        lights = new GameObject[20];
        shines = new GameObject[20];

        for (int i = 0; i < lights.Length; ++i)
        {
            lights[i] = NGUITools.AddChild(this.gameObject, LightPrefab);
            lights[i].name = "Light_" + i;
            lights[i].transform.localEulerAngles = new Vector3(0f, 0f, i * -18f);

            shines[i] = NGUITools.AddChild(this.gameObject, ShinePrefab);
            shines[i].name = "Shine_" + i;
            shines[i].transform.localEulerAngles = new Vector3(0f, 0f, i * -18f);
        }
    }

    /// <summary>
    /// Inits the handles.
    /// </summary>
    void InitHandles()
    {
        // Forty handles are spaced 9 degrees apart as children of DynamicWheel, so they turn with
        // it.
        handles = new GameObject[40];

        for (int i = 0; i < handles.Length; ++i)
        {
            handles[i] = NGUITools.AddChild(DynamicWheel, HandlePrefab);
            handles[i].transform.localEulerAngles = new Vector3(0f, 0f, i * 9f);
        }
    }

    /// <summary>
    /// Inits the skip button values.
    /// </summary>
    void InitSkipButtonValues()
    {
        // The cost of the next skip comes from AutoBalancing for the current press count; it is
        // kept in actualReward and used for the label, for the affordability check and for the
        // charge in ResetWheelOfFortune.
        actualReward = AutoBalancing.GetNecessarySkipValue(skipButtonPressedCount);

        // Coin and karma costs use different icons, text colours and offsets; only the alpha of
        // the existing label colour is kept.
        if (actualReward.RewardType == RewardType.Coins)
        {
            SkipButtonSprite.spriteName = "iconCoin";
            SkipButtonSprite.transform.localPosition = new Vector3(-15f, 0f, 0f);
            SkipButtonValue.color = new Color(0.92f, 0.43f, 0.1f, SkipButtonValue.color.a);
            SkipButtonValue.transform.localPosition = new Vector3(1f, 0f, 0f);
        }
        else
        {
            SkipButtonSprite.spriteName = "iconKarma";
            SkipButtonSprite.transform.localPosition = new Vector3(-10f, 0f, 0f);
            SkipButtonValue.color = new Color(1f, 0f, 0f, SkipButtonValue.color.a);
            SkipButtonValue.transform.localPosition = new Vector3(10f, 0f, 0f);
        }

        SkipButtonValue.text = actualReward.GetRewardValue().ToString();
    }

    /// <summary>
    /// Inits the wheel of fortune depending on collectable items.
    /// </summary>
    void InitWheelOfFortuneDependingOnCollectableItems()
    {
        // Restores the saved ranges and fills, then turns both event target fields back into plain
        // coin fields with no collectable item and no active special item, so a draw on them pays
        // coins.
        ResetFillAmountsAndWinningRanges();
        specialFieldOneIsActive = false;
        specialFieldTwoIsActive = false;
        InitEventTargetFields("iconCoinsPack02", 0, CollectableEventItemType.None);
        InitEventTargetFields("iconCoinsPack02", 1, CollectableEventItemType.None);
    }
	

    /// <summary>
    /// Inits the corresponding event target fields.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="collectableEventItemType">Collectable event item type.</param>
    void InitEventTargetFields(string sprite, int index, CollectableEventItemType collectableEventItemType)
    {
		// For a sprite name containing the marker, the label shows the text after its first
		// occurrence, e.g. "Bag_3" gives "3"; otherwise it shows the coins this field pays without
		// a special item, 100 for the first field and 50 for the second.
		string searchString = "Bag_";

        // Index 0 sets up the first event target field (Color1) and any other index the second
        // (Color2); fields without an item draw from GameAtlas, fields with one from EventAtlas.
        if (index == 0)
        {
            if(collectableEventItemType == CollectableEventItemType.None)
            {
                EventTargetSprite1.atlas = GameAtlas;
            }
            else
            {
                EventTargetSprite1.atlas = EventAtlas;
            }

            EventTargetSprite1.spriteName = sprite;
            EventTargetSprite1.MakePixelPerfect();

            if (sprite.Contains(searchString))
            {
                EventTargetLabel1.text = sprite.Substring(sprite.IndexOf(searchString, StringComparison.Ordinal) + searchString.Length);
            } else
            {
                EventTargetLabel1.text = "+100";
            }
			
            collectableEventItemType1 = collectableEventItemType;
        }
        else
        {
            if(collectableEventItemType == CollectableEventItemType.None)
            {
                EventTargetSprite2.atlas = GameAtlas;
            }
            else
            {
                EventTargetSprite2.atlas = EventAtlas;
            }

            EventTargetSprite2.spriteName = sprite;
            EventTargetSprite2.MakePixelPerfect();

            if (sprite.Contains(searchString))
			{
				EventTargetLabel2.text = sprite.Substring(sprite.IndexOf(searchString, StringComparison.Ordinal) + searchString.Length);
			} else
			{
				EventTargetLabel2.text = "+50";
			}

            collectableEventItemType2 = collectableEventItemType;
        }

        DebugController.Log("### index: " + index + " collectableEventItemType: " + collectableEventItemType);
    }

    /// <summary>
    /// Hides the wheel and show incomplete mission panel.
    /// </summary>
    void HideWheelAndShowIncompleteMissionPanel()
    {
        // Turns off the wheel's input collider and replaces the wheel and arrow with NoWheel and
        // the incomplete-mission message.
        collider.enabled = false;

        DynamicWheel.SetActive(false);
        NoWheel.SetActive(true);
        Arrow.SetActive(false);
        IncompleteMessage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Resets the fill amounts.
    /// </summary>
    public void ResetFillAmountsAndWinningRanges()
    {
        // Copies the saved layout into the live ranges. The default spans are 18, 72, 54, 72 and
        // 144 degrees, giving fills of 0.05, 0.2, 0.15, 0.2 and 0.4 that add up to one full
        // circle; StartWheelRotation overwrites the saved layout with whatever was live when a
        // spin began.
        WINNING_RANGE_KARMA = NEW_WINNING_RANGE_KARMA;
        WINNING_RANGE_EVENTTARGET1 = NEW_WINNING_RANGE_EVENTTARGET1;
        WINNING_RANGE_COIN50 = NEW_WINNING_RANGE_COIN50;
        WINNING_RANGE_EVENTTARGET2 = NEW_WINNING_RANGE_EVENTTARGET2;
        WINNING_RANGE_COIN25 = NEW_WINNING_RANGE_COIN25;

        FillSprites[0].fillAmount = (WINNING_RANGE_KARMA.y - WINNING_RANGE_KARMA.x) / 360f;
        FillSprites[1].fillAmount = (WINNING_RANGE_EVENTTARGET1.y - WINNING_RANGE_EVENTTARGET1.x) / 360f;
        FillSprites[2].fillAmount = (WINNING_RANGE_COIN50.y - WINNING_RANGE_COIN50.x) / 360f;
        FillSprites[3].fillAmount = (WINNING_RANGE_EVENTTARGET2.y - WINNING_RANGE_EVENTTARGET2.x) / 360f;
        FillSprites[4].fillAmount = (WINNING_RANGE_COIN25.y - WINNING_RANGE_COIN25.x) / 360f;

        // The fill amounts only size each sprite; ResetSpriteSize then rotates each sprite to the
        // start of its range and places the icons.
        ResetSpriteSize();
    }

    /// <summary>
    /// Resets the size of the sprite.
    /// </summary>
    void ResetSpriteSize()
    {
        // Chains the fields in wheel order, each call receiving the previous field's end angle as
        // its start, so the ranges stay contiguous from Karma's start. A factor of 1 keeps every
        // span and only repositions, e.g. with the default spans the starts become 0, 18, 90, 144
        // and 216.
        float rotation = 0f;
        rotation = SetSizesOfTargetFields(WheelOfFortuneField.Karma, 1f, rotation);
        rotation = SetSizesOfTargetFields(WheelOfFortuneField.Color1, 1f, rotation);
        rotation = SetSizesOfTargetFields(WheelOfFortuneField.Coin50, 1f, rotation);
        rotation = SetSizesOfTargetFields(WheelOfFortuneField.Color2, 1f, rotation);
        rotation = SetSizesOfTargetFields(WheelOfFortuneField.Coin25, 1f, rotation);
        SetSpriteRotationAndColliderAfterSelectOne();
    }

    /// <summary>
    /// Adjusts the fill sprites after click on it.
    /// </summary>
    public void AdjustFillSpritesAfterClickOnIt(WheelOfFortuneField field)
    {
        // Integer arithmetic gives a fixed growth of (360·10)/100 = 36 degrees per call, e.g.
        // Karma grows from 18 to 54. FillFieldsSprites shrinks the other fields, ResetSpriteSize
        // re-chains the ranges, and the field-cycling chain is stopped so the chosen field stays
        // lit.
        int PERCENTAGE = 10;
        float oldAngle = 0f;

        // oldAngle is the current span of the chosen field; an enum value outside the five leaves
        // it at 0.
        switch (field)
        {
            case WheelOfFortuneField.Karma:
                oldAngle = WINNING_RANGE_KARMA.y - WINNING_RANGE_KARMA.x;
                break;
            case WheelOfFortuneField.Color1:
                oldAngle = WINNING_RANGE_EVENTTARGET1.y - WINNING_RANGE_EVENTTARGET1.x;
                break;
            case WheelOfFortuneField.Coin50:
                oldAngle = WINNING_RANGE_COIN50.y - WINNING_RANGE_COIN50.x;
                break;
            case WheelOfFortuneField.Color2:
                oldAngle = WINNING_RANGE_EVENTTARGET2.y - WINNING_RANGE_EVENTTARGET2.x;
                break;
            case WheelOfFortuneField.Coin25:
                oldAngle = WINNING_RANGE_COIN25.y - WINNING_RANGE_COIN25.x;
                break;
        }

        float newAngle = oldAngle + (360 * PERCENTAGE) / 100;

        FillFieldsSprites(oldAngle, newAngle, field);
        ResetSpriteSize();
        StopCoroutine("StartLightAnimationForEveryField");
        EnableLightsOfSelectedField(field);
    }

    /// <summary>
    /// Fills the field sprites.
    /// </summary>
    /// <param name="oldAngle">Old angle.</param>
    /// <param name="newAngle">New angle.</param>
    /// <param name="field">Field.</param>
    void FillFieldsSprites(float oldAngle, float newAngle, WheelOfFortuneField field)
    {
        // Updates the ranges in wheel order: each field's end comes from FillFieldSprite and its
        // start is set to the already updated end of the previous field, so the previous field
        // must be processed first. Karma's start is not changed here. Vector2 is a struct, so
        // FillFieldSprite receives copies that still hold this field's old span.
        for (int i = 0; i < FieldIcons.Length; ++i)
        {
            if (i == 0)
            {
                WINNING_RANGE_KARMA.y = FillFieldSprite(oldAngle, newAngle, WINNING_RANGE_KARMA, WINNING_RANGE_KARMA, (int)field, i);
            }
            else if (i == 1)
            {
                WINNING_RANGE_EVENTTARGET1.y = FillFieldSprite(oldAngle, newAngle, WINNING_RANGE_EVENTTARGET1, WINNING_RANGE_KARMA, (int)field, i);
                WINNING_RANGE_EVENTTARGET1.x = WINNING_RANGE_KARMA.y;
            }
            else if (i == 2)
            {
                WINNING_RANGE_COIN50.y = FillFieldSprite(oldAngle, newAngle, WINNING_RANGE_COIN50, WINNING_RANGE_EVENTTARGET1, (int)field, i);
                WINNING_RANGE_COIN50.x = WINNING_RANGE_EVENTTARGET1.y;
            }
            else if (i == 3)
            {
                WINNING_RANGE_EVENTTARGET2.y = FillFieldSprite(oldAngle, newAngle, WINNING_RANGE_EVENTTARGET2, WINNING_RANGE_COIN50, (int)field, i);
                WINNING_RANGE_EVENTTARGET2.x = WINNING_RANGE_COIN50.y;
            }
            else if (i == 4)
            {
                WINNING_RANGE_COIN25.y = FillFieldSprite(oldAngle, newAngle, WINNING_RANGE_COIN25, WINNING_RANGE_EVENTTARGET2, (int)field, i);
                WINNING_RANGE_COIN25.x = WINNING_RANGE_EVENTTARGET2.y;
            }
        }
    }

    /// <summary>
    /// Starts the light animation for every field.
    /// </summary>
    IEnumerator StartLightAnimationForEveryField(WheelOfFortuneField field)
    {
        // Lights the given field for one second, then restarts itself by name on the field before
        // it in enum order, cycling Karma, Coin25, Color2, Coin50, Color1 and back to Karma until
        // stopped with the same name.
        DebugController.Log("field: " + field);
        EnableLightsOfSelectedField(field);
        yield return new WaitForSeconds(1f);

        switch (field)
        {
            case WheelOfFortuneField.Karma:
                field = WheelOfFortuneField.Coin25;
                break;
            case WheelOfFortuneField.Color1:
                field = WheelOfFortuneField.Karma;
                break;
            case WheelOfFortuneField.Coin50:
                field = WheelOfFortuneField.Color1;
                break;
            case WheelOfFortuneField.Color2:
                field = WheelOfFortuneField.Coin50;
                break;
            case WheelOfFortuneField.Coin25:
                field = WheelOfFortuneField.Color2;
                break;
        }

        StartCoroutine("StartLightAnimationForEveryField", field);
    }

    /// <summary>
    /// Stops the light animation for every field.
    /// </summary>
    void StopLightAnimationForEveryField()
    {
        StopCoroutine("StartLightAnimationForEveryField");
    }

    /// <summary>
    /// Enables the lights of selected field.
    /// </summary>
    void EnableLightsOfSelectedField(WheelOfFortuneField field)
    {
        // All lights are cleared first so only those inside the chosen field remain on.
        DisableAllLights();

        Vector2 currentField = new Vector2();
        switch (field)
        {
            case WheelOfFortuneField.Karma:
                currentField = WINNING_RANGE_KARMA;
                break;
            case WheelOfFortuneField.Color1:
                currentField = WINNING_RANGE_EVENTTARGET1;
                break;
            case WheelOfFortuneField.Coin25:
                currentField = WINNING_RANGE_COIN25;
                break;
            case WheelOfFortuneField.Color2:
                currentField = WINNING_RANGE_EVENTTARGET2;
                break;
            case WheelOfFortuneField.Coin50:
                currentField = WINNING_RANGE_COIN50;
                break;
        }

        // Shifts the field's range by the wheel angle so it is measured against the fixed light
        // positions, wrapping values above 360 once. Example with the wheel at 0: Karma 0 to 18
        // becomes 360 to 378, then x stays 360 and y wraps to 18.
        currentField.x += (360 - DynamicWheel.transform.localEulerAngles.z);
        currentField.y += (360 - DynamicWheel.transform.localEulerAngles.z);

        if (currentField.x > 360)
        {
            currentField.x -= 360;
        }

        if (currentField.y > 360)
        {
            currentField.y -= 360;
        }

        for (int i = 0; i < lights.Length; ++i)
        {
            // localEulerAngles reports a light's -18·i setting as 360 - 18·i, so the second branch
            // turns it back into 18·i; light 0 reads 0 and becomes 360.
            float lightRotation = lights[i].transform.localEulerAngles.z;
            if (lightRotation < 0f)
            {
                // rotation left
                lightRotation *= -1f;
            }
            else
            {
                // rotation right
                lightRotation = 360f - lightRotation;
            }

            // When the shifted end is below the start, the field spans the 360/0 boundary and is
            // matched in two parts. In the example above, light 0 at 360 passes the first test and
            // light 1 at 18 the second, so those two light up.
            if (currentField.y < currentField.x)
            {
                if (lightRotation >= currentField.x && lightRotation <= 360)
                {
                    lights[i].GetComponentInChildren<UISprite>().spriteName = "Light_02";
                    shines[i].SetActive(true);
                }

                if (lightRotation >= 0 && lightRotation <= currentField.y)
                {
                    lights[i].GetComponentInChildren<UISprite>().spriteName = "Light_02";
                    shines[i].SetActive(true);
                }
            }
            else
            {
                if (lightRotation >= currentField.x && lightRotation <= currentField.y)
                {
                    lights[i].GetComponentInChildren<UISprite>().spriteName = "Light_02";
                    shines[i].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Disables all lights.
    /// </summary>
    void DisableAllLights()
    {
        // Lights use sprite Light_01 when off and Light_02 when on, with the matching shine shown
        // only while on.
        for (int i = 0; i < lights.Length; ++i)
        {
            lights[i].GetComponentInChildren<UISprite>().spriteName = "Light_01";
            shines[i].SetActive(false);
        }
    }

    /// <summary>
    /// Fills the field sprite.
    /// </summary>
    /// <returns>The field sprite.</returns>
    /// <param name="oldAngle">Old angle.</param>
    /// <param name="newAngle">New angle.</param>
    /// <param name="thisFieldVector">Range of this field.</param>
    /// <param name="previousFieldVector">Range of the previous field.</param>
    /// <param name="selectedField">Selected field.</param>
    /// <param name="currentField">Current field.</param>
    float FillFieldSprite(float oldAngle, float newAngle, Vector2 thisFieldVector, Vector2 previousFieldVector, int selectedField, int currentField)
    {
        // The selected field takes the full new span; every other field keeps its share of the
        // remaining circle, scaled by (360 - newAngle)/(360 - oldAngle), so the total stays 360.
        // Example: Karma grows 18 to 54, others scale by 306/342, and Color1's 72 becomes about
        // 64.42, ending at 54 + 64.42 = 118.42.
        float currentFieldVector;

        if (selectedField == currentField)
        {
            // The returned value is the field's end angle: for Karma it is the span itself, for
            // later fields the previous field's end is added.
            if (currentField == 0)
            {
                currentFieldVector = newAngle;
            }
            else
            {
                currentFieldVector = newAngle + previousFieldVector.y;
            }
        }
        else
        {
            float newCurrentAngle = 360 - newAngle;
            float oldCurrentAngle = 360 - oldAngle;
            if (currentField == 0)
            {
                currentFieldVector = ((thisFieldVector.y - thisFieldVector.x) * newCurrentAngle) / (oldCurrentAngle);
            }
            else
            {
                currentFieldVector = ((thisFieldVector.y - thisFieldVector.x) * newCurrentAngle) / (oldCurrentAngle) + previousFieldVector.y;
            }
        }

        // The fill amount is the span as a fraction of the circle, e.g. 64.42/360, about 0.179,
        // for Color1 in the example.
        if (currentField == 0)
        {
            FillSprites[currentField].fillAmount = currentFieldVector / 360f;
        }
        else
        {
            FillSprites[currentField].fillAmount = (currentFieldVector - previousFieldVector.y) / 360f;
        }

        return currentFieldVector;
    }

    /// <summary>
    /// Sets the rotation and collider for field sprite after an angle was selected.
    /// </summary>
    void SetSpriteRotationAndColliderAfterSelectOne()
    {
        // Each icon is rotated to the midpoint of its range, e.g. Coin50 at 90 to 144 goes to -117
        // degrees, and its first child gets the opposite z angle read back from the parent so the
        // child does not follow the placement angle.
        float middle = 0f;
        float paddingAngle = 0f;
        for (int i = 0; i < FieldIcons.Length; ++i)
        {
            if (i == 0)
            {
                middle = (WINNING_RANGE_KARMA.y - WINNING_RANGE_KARMA.x) / 2f;
                paddingAngle = middle + WINNING_RANGE_KARMA.x;
            }
            else if (i == 1)
            {
                middle = (WINNING_RANGE_EVENTTARGET1.y - WINNING_RANGE_EVENTTARGET1.x) / 2f;
                paddingAngle = middle + WINNING_RANGE_EVENTTARGET1.x;
            }
            else if (i == 2)
            {
                middle = (WINNING_RANGE_COIN50.y - WINNING_RANGE_COIN50.x) / 2f;
                paddingAngle = middle + WINNING_RANGE_COIN50.x;
            }
            else if (i == 3)
            {
                middle = (WINNING_RANGE_EVENTTARGET2.y - WINNING_RANGE_EVENTTARGET2.x) / 2f;
                paddingAngle = middle + WINNING_RANGE_EVENTTARGET2.x;
            }
            else if (i == 4)
            {
                middle = (WINNING_RANGE_COIN25.y - WINNING_RANGE_COIN25.x) / 2f;
                paddingAngle = middle + WINNING_RANGE_COIN25.x;	
            }

            FieldIcons[i].transform.localEulerAngles = new Vector3(0f, 0f, -paddingAngle);
            Vector3 rotation = FieldIcons[i].transform.GetChild(0).transform.localEulerAngles;
            rotation.z = -FieldIcons[i].transform.localEulerAngles.z;
            FieldIcons[i].transform.GetChild(0).transform.localEulerAngles = rotation;
        }
    }

    /// <summary>
    /// Sets the sizes of target fields.
    /// </summary>
    /// <returns>The sizes of target fields.</returns>
    /// <param name="field">Field.</param>
    /// <param name="factor">Factor.</param>
    /// <param name="startAngle">Start angle.</param>
    float SetSizesOfTargetFields(WheelOfFortuneField field, float factor, float startAngle)
    {
        // Karma's range is scaled at both ends and its sprite is left unrotated. The other fields
        // are moved to begin at startAngle, keep their span times factor, and their fill sprite's
        // parent is rotated by -startAngle to match.
        switch (field)
        {
            case WheelOfFortuneField.Karma:
                FillSprites[0].fillAmount *= factor;
                WINNING_RANGE_KARMA *= factor;
                FillSprites[0].transform.parent.transform.localEulerAngles = Vector3.zero;
                DebugController.Log("### WINNING_RANGE_KARMA: " + WINNING_RANGE_KARMA);
                return WINNING_RANGE_KARMA.y;
            case WheelOfFortuneField.Color1:
                FillSprites[1].fillAmount *= factor;
                float oldFactorDifferenceNumber = WINNING_RANGE_EVENTTARGET1.y - WINNING_RANGE_EVENTTARGET1.x;
                WINNING_RANGE_EVENTTARGET1.x = startAngle;
                WINNING_RANGE_EVENTTARGET1.y = WINNING_RANGE_EVENTTARGET1.x + (oldFactorDifferenceNumber * factor);
                // Starts below 180 are replaced by their negative equivalent, e.g. 18 becomes
                // -342, the same orientation; this only affects the sprite rotation, as the range
                // is already set and the return value does not use it.
                if (startAngle < 180)
                {
                    startAngle = (360 - startAngle) * -1f;
                }
                FillSprites[1].transform.parent.transform.localEulerAngles = new Vector3(0f, 0f, -startAngle);
                DebugController.Log("### ROTATION_RANGE_EVENTTARGET1: " + WINNING_RANGE_EVENTTARGET1);
                return WINNING_RANGE_EVENTTARGET1.y;
            case WheelOfFortuneField.Coin50:
                FillSprites[2].fillAmount *= factor;
                oldFactorDifferenceNumber = WINNING_RANGE_COIN50.y - WINNING_RANGE_COIN50.x;
                WINNING_RANGE_COIN50.x = startAngle;
                WINNING_RANGE_COIN50.y = WINNING_RANGE_COIN50.x + (oldFactorDifferenceNumber * factor);
                // Same angle conversion as for Color1.
                if (startAngle < 180)
                {
                    startAngle = (360 - startAngle) * -1f;
                }
                FillSprites[2].transform.parent.transform.localEulerAngles = new Vector3(0f, 0f, -startAngle);
                DebugController.Log("### ROTATION_RANGE_COIN50: " + WINNING_RANGE_COIN50);
                return WINNING_RANGE_COIN50.y;
            case WheelOfFortuneField.Color2:
                FillSprites[3].fillAmount *= factor;
                oldFactorDifferenceNumber = WINNING_RANGE_EVENTTARGET2.y - WINNING_RANGE_EVENTTARGET2.x;
                WINNING_RANGE_EVENTTARGET2.x = startAngle;
                WINNING_RANGE_EVENTTARGET2.y = WINNING_RANGE_EVENTTARGET2.x + (oldFactorDifferenceNumber * factor);
                FillSprites[3].transform.parent.transform.localEulerAngles = new Vector3(0f, 0f, -startAngle);
                DebugController.Log("### ROTATION_RANGE_EVENTTARGET2: " + WINNING_RANGE_EVENTTARGET2);
                return WINNING_RANGE_EVENTTARGET2.y;
            case WheelOfFortuneField.Coin25:
                FillSprites[4].fillAmount *= factor;
                oldFactorDifferenceNumber = WINNING_RANGE_COIN25.y - WINNING_RANGE_COIN25.x;        
                WINNING_RANGE_COIN25.x = startAngle;
                WINNING_RANGE_COIN25.y = WINNING_RANGE_COIN25.x + (oldFactorDifferenceNumber * factor);
                FillSprites[4].transform.parent.transform.localEulerAngles = new Vector3(0f, 0f, -startAngle);
                DebugController.Log("### ROTATION_RANGE_COIN25: " + WINNING_RANGE_COIN25);
                return WINNING_RANGE_COIN25.y;
            default:
                return 0f;
        }
    }

    /// <summary>
    /// Checks the swipe distance before start wheel rotation.
    /// </summary>
    /// <returns>The swipe distance before start wheel rotation.</returns>
    bool CheckSwipeDistanceBeforeStartWheelRotation()
    {
        DebugController.Log("distance: " + Mathf.Abs((endPosition - startPosition).magnitude));
        // Positions come from Input.mousePosition, so the threshold is 100 screen pixels and must
        // be exceeded, not just reached.
        return Mathf.Abs((endPosition - startPosition).magnitude) > 100;
    }

    /// <summary>
    /// Starts the wheel rotation.
    /// </summary>
    void StartWheelRotation()
    {
        // Reset fill sprites fields to use a skip button
        NEW_WINNING_RANGE_KARMA = WINNING_RANGE_KARMA;
        // Together with the line above, this stores the layout in effect at the start of the spin;
        // ResetWheelOfFortune later restores exactly this layout through
        // ResetFillAmountsAndWinningRanges.
        NEW_WINNING_RANGE_EVENTTARGET1 = WINNING_RANGE_EVENTTARGET1;
        NEW_WINNING_RANGE_COIN50 = WINNING_RANGE_COIN50;
        NEW_WINNING_RANGE_EVENTTARGET2 = WINNING_RANGE_EVENTTARGET2;
        NEW_WINNING_RANGE_COIN25 = WINNING_RANGE_COIN25;

        // Save old value
        for (int i = 0; i < FieldIcons.Length; ++i)
        {
            iconsScale[i] = FieldIcons[i].transform.GetChild(0).transform.localScale.x;
        }

        // Deactivate icons colliders
        for (int i = 0; i < FieldIcons.Length; ++i)
        {
            FieldIcons[i].transform.GetChild(0).collider.enabled = false;
        }

        // Retry and back-to-game-over are dimmed to half alpha for the spin;
        // SetButtonsAfterRotationStopped restores them after rotationTime.
        UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonRetry, 0.5f, true);
        UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonGoBackToGameOver, 0.5f, true);
        // The rotation flag makes FixedUpdate and OnPress ignore input, and clearing the momentum
        // keeps FixedUpdate from adding its own turning to the tween.
        miniGameWheelOfFortuneIsInRotation = true;
        collider.enabled = false;

        rotateMomentum = new Vector2();

        MiniGameController.Instance.WheelOfFortuneIsActive = false;

        // The press duration, clamped to 0.5 to 1 second, is scaled by 5, so every spin lasts 2.5
        // to 5 seconds; e.g. a 0.8 second swipe gives 4 seconds. All coroutines started below wait
        // this same time.
        rotationTime = Mathf.Clamp((endTime - startTime), 0.5f, 1f) * 5f;

        // The reward is drawn first, and its angle in degrees is converted to a fraction of a
        // turn.
        float randomAngle = GetRotationValueAndSetRewardsForTargetField() / 360f;
        DebugController.Log("### randomAngle: " + randomAngle);
        DebugController.Log("reward: " + rewardValue);
		
        // fullAngle is the part of a turn that brings the wheel back to 0, and
        // rotationDirection·(5 + rotationDirection·randomAngle) equals ±5 + randomAngle, so the
        // wheel makes five extra turns in its last drag direction and stops at randomAngle.
        // Example: z = 30, randomAngle 0.25, direction 1 gives 330/360 + 5.25, about 6.17 turns,
        // ending at 90 degrees.
        float fullAngle = (360 - DynamicWheel.transform.localEulerAngles.z) / 360f;
        RotateWheelBy(fullAngle + rotationDirection * (5 + rotationDirection * randomAngle));

        // Result display, button restore and the light change-over are separate coroutines all
        // timed by rotationTime; the field-cycling chain is stopped and the lights cleared before
        // the running-light chase starts at light 0.
        StartCoroutine(CheckAngleAndGiveReward());
        StartCoroutine(SetButtonsAfterRotationStopped());
        StopCoroutine("StartLightAnimationForEveryField");
        DisableAllLights();
        StartCoroutine("StartLightAnimation", 0);
        StartCoroutine(StopLightAnimation());
    }

    /// <summary>
    /// Starts the light animation.
    /// </summary>
    IEnumerator StartLightAnimation(int index)
    {
        // The previous light wraps to the last index when index is 0, so one lit light moves a
        // position every three frames through all twenty, wrapping from 19 back to 0, until
        // StopLightAnimation stops the chain by name.
        int oldIndex = index;
        if (oldIndex == 0)
        {
            oldIndex = lights.Length - 1;
        }
        else
        {
            oldIndex--;
        }

        // Wait for three frames
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        lights[oldIndex].GetComponentInChildren<UISprite>().spriteName = "Light_01";
        shines[oldIndex].SetActive(false);
        lights[index].GetComponentInChildren<UISprite>().spriteName = "Light_02";
        shines[index].SetActive(true);

        // Set nextlight index
        if (index < lights.Length - 1) index++;
        else index = 0;

        StartCoroutine("StartLightAnimation", index);
    }

    /// <summary>
    /// Stops the light animation.
    /// </summary>
    IEnumerator StopLightAnimation()
    {
        // Ends the chase when the spin's time is over, then starts blinking alternating lights.
        yield return new WaitForSeconds(rotationTime);
        StopCoroutine("StartLightAnimation");
        DisableAllLights();
        StartCoroutine("StartWinningLightAnimation", 0);
    }

    /// <summary>
    /// Starts the winning light animation.
    /// </summary>
    IEnumerator StartWinningLightAnimation(int index)
    {
        // Index 0 lights the even lights and 1 the odd ones; the coroutine flips the index every
        // 0.4 seconds and restarts itself by name, so StopWinningLightAnimation can end it.
        for (int i = 0; i < lights.Length; ++i)
        {
            if (i % 2 == index)
            {
                lights[i].GetComponentInChildren<UISprite>().spriteName = "Light_02";
                shines[i].SetActive(true);
            }
            else
            {
                lights[i].GetComponentInChildren<UISprite>().spriteName = "Light_01";
                shines[i].SetActive(false);
            }
        }

        yield return new WaitForSeconds(0.4f);

        if (index == 0)
        {
            StartCoroutine("StartWinningLightAnimation", 1);
        }
        else
        {
            StartCoroutine("StartWinningLightAnimation", 0);
        }
    }

    /// <summary>
    /// Stops the winning light animation.
    /// </summary>
    void StopWinningLightAnimation()
    {
        StopCoroutine("StartWinningLightAnimation");
        DisableAllLights();
    }

    /// <summary>
    /// Gets the rotation value and sets rewards for target field.
    /// </summary>
    /// <returns>The rotation value and sets rewards for target field.</returns>
    float GetRotationValueAndSetRewardsForTargetField()
    {
        // Draws an integer from 0 to 359 and finds the range containing it, so each field's chance
        // equals its span over 360; with the default spans Karma wins 5% and Coin25 40%. The
        // ranges are contiguous half-open intervals, so at most one test matches; if none does,
        // the reward fields keep their earlier values and 0 is returned.
        int index = UnityEngine.Random.Range(0, 360);
        float randomAngle = 0f;
        winningCollectableItemIndex = -1;

        if (index >= WINNING_RANGE_KARMA.x && index < WINNING_RANGE_KARMA.y)
        {
            rewardType = RewardType.Karma;
            rewardValue = 5;
            rewardMessage = "Congratulation! You win " + rewardValue + " Karma";
            // The stop angle is a second, float draw inside the winning range, so the wheel does
            // not always stop at the same spot within a field.
            randomAngle = UnityEngine.Random.Range(WINNING_RANGE_KARMA.x, WINNING_RANGE_KARMA.y);
        }

        if (index >= WINNING_RANGE_EVENTTARGET1.x && index < WINNING_RANGE_EVENTTARGET1.y)
        {
            // Without an active special item the first event field pays 100 coins, matching its
            // "+100" label; with one, the reward is the item, marked by RewardType.None and
            // winningCollectableItemIndex 0.
            if (!specialFieldOneIsActive)
            {
                rewardType = RewardType.Coins;
                rewardValue = 100;
                rewardMessage = "Congratulation! You win " + rewardValue + " Coins";
            }
            else
            {
                winningCollectableItemIndex = 0;
                rewardType = RewardType.None;
                rewardValue = 0;
                rewardMessage = "Yes! You get the special color!!!";
            }
            randomAngle = UnityEngine.Random.Range(WINNING_RANGE_EVENTTARGET1.x, WINNING_RANGE_EVENTTARGET1.y);
        }

        if (index >= WINNING_RANGE_COIN50.x && index < WINNING_RANGE_COIN50.y)
        {
            rewardType = RewardType.Coins;
            rewardValue = 50;
            rewardMessage = "Congratulation! You win " + rewardValue + " Coin";
            randomAngle = UnityEngine.Random.Range(WINNING_RANGE_COIN50.x, WINNING_RANGE_COIN50.y);
        }

        if (index >= WINNING_RANGE_EVENTTARGET2.x && index < WINNING_RANGE_EVENTTARGET2.y)
        {
            // Same rule for the second event field, which pays 50 coins to match its "+50" label
            // or the item with index 1.
            if (!specialFieldTwoIsActive)
            {
                rewardType = RewardType.Coins;
                rewardValue = 50;
                rewardMessage = "Congratulation! You win " + rewardValue + " Coins";
            }
            else
            {
                winningCollectableItemIndex = 1;
                rewardType = RewardType.None;
                rewardValue = 0;
                rewardMessage = "Yes! You get the special color!!!";
            }
            randomAngle = UnityEngine.Random.Range(WINNING_RANGE_EVENTTARGET2.x, WINNING_RANGE_EVENTTARGET2.y);
        }

        if (index >= WINNING_RANGE_COIN25.x && index < WINNING_RANGE_COIN25.y)
        {
            rewardType = RewardType.Coins;
            rewardValue = 25;
            rewardMessage = "Congratulation! You win " + rewardValue + " Coins";
            randomAngle = UnityEngine.Random.Range(WINNING_RANGE_COIN25.x, WINNING_RANGE_COIN25.y);
        }

        return randomAngle;
    }

    /// <summary>
    /// Checks the angle and gives reward.
    /// </summary>
    IEnumerator CheckAngleAndGiveReward()
    {
        // Runs when the tween ends. RewardType.None means an event item was drawn: the matching
        // special field is turned off and the event task for its item type is advanced by 1; any
        // other type is paid through MiniGameController.
        yield return new WaitForSeconds(rotationTime);
        RewardMessage.gameObject.SetActive(true);
        RewardMessage.text = rewardMessage;

        if (rewardType == RewardType.None)
        {
            DebugController.Log("winningCollectableItemIndex: " + winningCollectableItemIndex);
            // Any value other than 0 is treated as the second special field.
            if (winningCollectableItemIndex == 0)
            {
                specialFieldOneIsActive = false;
                EventController.Instance.CheckEventTask(TaskType.CollectEventItem, (int)collectableEventItemType1, 1);
            }
            else
            {
                specialFieldTwoIsActive = false;
                EventController.Instance.CheckEventTask(TaskType.CollectEventItem, (int)collectableEventItemType2, 1);
            }
        }
        else
        {
            MiniGameController.Instance.SetWheelOfFortuneRewards(rewardType, rewardValue);
        }
    }

    /// <summary>
    /// Sets the buttons after rotation stopped.
    /// </summary>
    IEnumerator SetButtonsAfterRotationStopped()
    {
        // After the spin, the retry and back buttons regain full alpha and the skip button
        // replaces RescaleIcon. Skip is at full alpha only while a special field is still active
        // and the player can pay actualReward; with no special field left it stays dimmed and the
        // mini game is marked as having reached all its targets.
        yield return new WaitForSeconds(rotationTime);
        UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonRetry, 1f, true);
        UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonGoBackToGameOver, 1f, true);
        RescaleIcon.SetActive(false);
        SkipButton.SetActive(true);
		
        if (specialFieldOneIsActive || specialFieldTwoIsActive)
        {
			if (PlayerHasEnoughKarmaToSpinAgain())
            {
                UIHelper.Instance.SetTransparencyAndColliderForWidget(SkipButton, 1f, true);
            }
            else
            {
                UIHelper.Instance.SetTransparencyAndColliderForWidget(SkipButton, 0.5f, true);
            }
        }
        else
        {
            UIHelper.Instance.SetTransparencyAndColliderForWidget(SkipButton, 0.5f, true);
            MiniGameController.Instance.ReachedAllTargetsForActualMiniGame = true;
        }

        // Clearing the flag lets FixedUpdate apply momentum again; the wheel collider stays off
        // until SetWheelOfFortuneToStartPosition enables it.
        miniGameWheelOfFortuneIsInRotation = false;
    }
	
	
    /// <summary>
    /// Check whether player has enough karma to spin with skip button
    /// </summary>
    bool PlayerHasEnoughKarmaToSpinAgain()
    {
        // Compares the balance in the cost's currency with the cost, so a balance equal to it is
        // enough, e.g. 30 coins against a cost of 30.
        if (actualReward.GetRewardType() == RewardType.Coins)
        {
            return Player.Instance.GetCoins() - actualReward.GetRewardValue() >= 0;
        }
        return Player.Instance.GetKarma() - actualReward.GetRewardValue() >= 0; 
    }

    /// <summary>
    /// Resets the wheel of fortune.
    /// </summary>
    public void ResetWheelOfFortune()
    {
        // Activate icons colliders
        for (int i = 0; i < FieldIcons.Length; ++i)
        {
            // Re-enables the icon colliders turned off in StartWheelRotation.
            FieldIcons[i].transform.GetChild(0).collider.enabled = true;
        }
		
		// Charges the current skip cost in its currency, then raises the press count and loads the
		// next cost. CreateView also calls this method, so the count-zero cost is charged there
		// too and the first displayed cost is for count 1.
		if (actualReward.GetRewardType() == RewardType.Coins)
		{
			Player.Instance.CoinsRemove(actualReward.GetRewardValue(), Enums.AutoSaveCause.Minigames);
		}
		else
		{
			Player.Instance.KarmaRemove(actualReward.GetRewardValue(), Enums.AutoSaveCause.Minigames);
		}

        skipButtonPressedCount++;
        InitSkipButtonValues();
        // The wheel eases back to 0 over 0.3 seconds, the same delay
        // SetWheelOfFortuneToStartPosition waits before accepting input.
        iTween.RotateTo(DynamicWheel, iTween.Hash("z", 0f, "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));
        // Both event fields go back to plain coin fields.
        InitEventTargetFields("iconCoinsPack02", 0, CollectableEventItemType.None);
        InitEventTargetFields("iconCoinsPack02", 1, CollectableEventItemType.None);
        StartCoroutine(SetWheelOfFortuneToStartPosition());
        SkipButton.SetActive(false);
        RescaleIcon.SetActive(true);
        StopWinningLightAnimation();
        StartCoroutine("StartLightAnimationForEveryField", WheelOfFortuneField.Karma);
    }

    /// <summary>
    /// Sets the wheel of fortune to start position.
    /// </summary>
    IEnumerator SetWheelOfFortuneToStartPosition()
    {
        // Restores the layout saved at the last spin start, or the defaults, at once, then waits
        // for the 0.3 second reset tween before turning input back on, marking the wheel active
        // and hiding the reward message.
        ResetFillAmountsAndWinningRanges();
        yield return new WaitForSeconds(0.3f);
        collider.enabled = true;
        MiniGameController.Instance.WheelOfFortuneIsActive = true;
        UIHelper.Instance.SetTransparencyAndColliderForWidget(DynamicWheel, 1f, true);
        RewardMessage.gameObject.SetActive(false);
    }

    #endregion
}
