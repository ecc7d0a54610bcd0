/*
 * Animates one level customization bubble: a button that grows out of a slot's screen position to
 * an offset rest point, a marker on the slot, and a line joining them. CustomizationGuiController
 * creates it from the prefab, calls InitBubble, then uses PlayScaleToNormalAnimation and
 * PlayScaleToInvisibleAnimation to show and hide it. While updatePosition is set, FixedUpdate
 * re-projects the slot so marker and line follow the camera. targetPosition is shared by all of
 * these and recomputed every step, so the hide tween moves the button to the slot's latest
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomizationLevelPrefabBubble : MonoBehaviour
{
    public GameObject Button;
    public GameObject Target;
    public UISprite IconSprite;

    private Vector3 buttonTargetPosition;
    private GameObject target;
    private Vector3 targetPosition;
    private LineRenderer lineRenderer;
    private TweenBubbles tween;
    private bool updatePosition;
    private bool rightPos;
    /// <summary>
    /// Near-zero scale used as the hidden state of the button.
    /// </summary>
    private Vector3 invisibleScale = Vector3.one * 0.0005f;
    private Vector3 normalScale = Vector3.one;
    private float timeForTweening = 0.4f;
    private Color normalColor = Color.white;
    private bool firstStart = true;

    private void Awake()
    {
        // Caches the button's start position, the LineRenderer and TweenBubbles once; InitBubble
        // and both animations use them.
        if (firstStart)
        {
            buttonTargetPosition = Button.transform.localPosition;
            lineRenderer = GetComponent<LineRenderer>();
            tween = Button.GetComponent<TweenBubbles>();
            firstStart = false;
        }
    }

    private void FixedUpdate()
    {
        if (updatePosition)
            SetTargetPositionAndLineRenderer();
    }

    /// <summary>
    /// Places the hidden button on the slot's projected position and computes where the grow
    /// animation ends. For a left bubble with the slot at UI (400, 300), a middle bubble rests at
    /// (500, 510) and a big one at (450, 650). A right middle bubble rests at (400 - W - 120, 460),
    /// W being the width factor times Screen.width.
    /// </summary>
    public void InitBubble(EnvironmentCustomizationSlot slot, bool right, Enums.EnvironmentLevelCustomizationSlotSize size, bool hideBubblesAfterInit = false)
    {
        Button.transform.localScale = invisibleScale;
        rightPos = right;
        target = slot.gameObject;
        targetPosition = GetTargetPosition();

        buttonTargetPosition = new Vector3(targetPosition.x, targetPosition.y, -2);


        if (rightPos)
        {
            // Right bubbles subtract one scaled screen width from x, the same shift
            // SetTargetPositionAndLineRenderer applies on each step.
            targetPosition.x -= (UIHelper.Instance.GetWidthOffsetFactor() * Screen.width);

            buttonTargetPosition.x -= (UIHelper.Instance.GetWidthOffsetFactor() * Screen.width);
            buttonTargetPosition.x -= 120;
            buttonTargetPosition.y += 200;

        }
        else
        {
            if (size == Enums.EnvironmentLevelCustomizationSlotSize.MiddleEnvironmentSlotSize)
            {
                buttonTargetPosition.x += 100;
            }
            else
            {
                buttonTargetPosition.x += 50;
            }

            buttonTargetPosition.y += 250;

        }

        // Marker and line start 50 units above the projected slot.
        targetPosition.y += 50;

        if (size == Enums.EnvironmentLevelCustomizationSlotSize.MiddleEnvironmentSlotSize)
        {
            buttonTargetPosition.y -= 40;
        }
        else
        {
            buttonTargetPosition.y += 100;

            // Big bubbles start the tutorial finger while quest 1 is current and task 1 is not
            // done: on stage 2 only the right one, elsewhere each big bubble.
            if (TaskQuestController.Instance.GetCurrentQuestID() == 1 && !TaskQuestController.Instance.CheckIfTaskIsDone(1))
            {
                if (StageController.Instance.GetActualStageIndex() == 2)
                {
                    if (right)
                        FingerAnimationController.Instance.StartFingerAnimationAtGameObject(Button);
                }
                else
                {
                    FingerAnimationController.Instance.StartFingerAnimationAtGameObject(Button);
                }
            }
        }

        // Button and marker start on the slot, the button at z -2 and the marker at z -1.
        Button.transform.localPosition = new Vector3(targetPosition.x, targetPosition.y, -2);
        Target.transform.localPosition = new Vector3(targetPosition.x, targetPosition.y, -1);

        lineRenderer.enabled = true;
        lineRenderer.SetPosition(0, targetPosition);
        lineRenderer.SetPosition(1, new Vector3(targetPosition.x, targetPosition.y, 2));

        // Icon, name and category are set 0.2 s later by SetIconSprite.
        StartCoroutine(SetIconSprite(size));

        updatePosition = true;

        // With hideBubblesAfterInit the button stays at invisible scale until
        // PlayScaleToNormalAnimation is called.
        if (!hideBubblesAfterInit)
        {
            StartCoroutine(PlayScaleToNormalAnimation());
        }
    }

    /// <summary>
    /// Waits 0.5 s with withDelay, otherwise 0.1 s, then grows and moves the button with an
    /// overshooting ease over timeForTweening. After that it stops iTween on this object and snaps
    /// scale and position to exact end values before starting the idle bubble tween.
    /// </summary>
    public IEnumerator PlayScaleToNormalAnimation(bool withDelay = false)
    {
        if (withDelay)
        {
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
        }
        lineRenderer.enabled = true;
        Target.SetActive(true);

        updatePosition = true;
        iTween.ScaleTo(Button, iTween.Hash("scale", normalScale, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", timeForTweening));
        iTween.MoveTo(Button, iTween.Hash("position", buttonTargetPosition, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", timeForTweening));
        yield return new WaitForSeconds(timeForTweening);
        iTween.Stop(gameObject);
        Button.transform.localScale = normalScale;
        Button.transform.localPosition = buttonTargetPosition;
        tween.StartBubbleTween();

    }

    /// <summary>
    /// Stops the idle tween, then shrinks the button back onto targetPosition in half the grow
    /// time, 0.2 s, before setting the final state.
    /// </summary>
    public IEnumerator PlayScaleToInvisibleAnimation(bool destroyBubble)
    {
        tween.StopBubbleTween();
        iTween.ScaleTo(Button, iTween.Hash("scale", invisibleScale, "isLocal", true, "easetype", iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time", timeForTweening / 2));
        iTween.MoveTo(Button, iTween.Hash("position", targetPosition, "isLocal", true, "easetype", iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time", timeForTweening / 2));
        yield return new WaitForSeconds(timeForTweening / 2);
        iTween.Stop(gameObject);
        ScaleBubbleToInvisibleAndDestroyGameObject(destroyBubble);
    }

    public void ScaleBubbleToInvisibleAndDestroyGameObject(bool destroyBubble)
    {
        Button.transform.localScale = invisibleScale;
        Button.transform.localPosition = targetPosition;

        // true removes the whole bubble; false only hides line and marker and halts position
        // updates, so the bubble can be shown again.
        if (destroyBubble)
        {
            Destroy(gameObject);
        }
        else
        {
            updatePosition = false;
            lineRenderer.enabled = false;
            Target.SetActive(false);
        }
    }

    /// <summary>
    /// BroadcastMessage sends the category to this object and its children; both cases also restore
    /// full opacity, the button collider and white line colors.
    /// </summary>
    private IEnumerator SetIconSprite(Enums.EnvironmentLevelCustomizationSlotSize slotMiddle)
    {
        yield return new WaitForSeconds(0.2f);

        switch (slotMiddle)
        {
            case Enums.EnvironmentLevelCustomizationSlotSize.MiddleEnvironmentSlotSize:
                BroadcastMessage("SetCategory", ItemCategory.MiddleEnvCustomization);
                Button.name = "Button_CustomizationLevelMiddle";

                IconSprite.spriteName = "iconShopDecoMiddle";
                UIHelper.Instance.SetTransparencyAndColliderForWidget(gameObject);
                Button.collider.enabled = true;
                lineRenderer.SetColors(normalColor, normalColor);
                break;

            case Enums.EnvironmentLevelCustomizationSlotSize.BigEnvironmentSlotSize:
                BroadcastMessage("SetCategory", ItemCategory.BigEnvCustomization);
                Button.name = "Button_CustomizationLevelBig";

                IconSprite.spriteName = "iconShopDecoBig";
                UIHelper.Instance.SetTransparencyAndColliderForWidget(gameObject);
                Button.collider.enabled = true;
                lineRenderer.SetColors(normalColor, normalColor);
                break;
        }
    }


    /// <summary>
    /// Unlike InitBubble, this adds no button offsets: only the right-side shift and the 50-unit
    /// lift, with the marker at z -1 and line ends at z 15.
    /// </summary>
    private void SetTargetPositionAndLineRenderer()
    {
        GetTargetPosition();
        targetPosition.z = 0;

        if (rightPos)
        {
            targetPosition.x -= (UIHelper.Instance.GetWidthOffsetFactor() * Screen.width);
        }

        targetPosition.y += 50;
        targetPosition.z = -1;

        Target.transform.localPosition = targetPosition;

        targetPosition.z = 15;

        lineRenderer.SetPosition(0, targetPosition);
        lineRenderer.SetPosition(1, new Vector3(Button.transform.localPosition.x, Button.transform.localPosition.y, 15));
    }

    /// <summary>
    /// Also writes the targetPosition field, so callers see the unshifted projection until they
    /// apply offsets.
    /// </summary>
    private Vector3 GetTargetPosition()
    {
        targetPosition = Camera.main.WorldToViewportPoint(target.transform.position);
        targetPosition.x *= UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
        targetPosition.y *= UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;

        return targetPosition;
    }



    public GameObject GetTarget()
    {
        return target;
    }
}
