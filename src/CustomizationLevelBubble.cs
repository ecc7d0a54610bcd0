/*
 * Keeps a marker and a line from a fixed button to an environment slot of the current stage,
 * following the camera on every physics step. On enable it picks the target slot, dims and
 * disables the button before level 3, then starts the per-step updates, which OnDisable stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomizationLevelBubble : MonoBehaviour
{
    public GameObject Button;
    public LineRenderer LevelLineRenderer;
    public GameObject Target;
    public BoxCollider ButtonCollider;

    private GameObject target;
    private bool updatePosition;
    private Vector3 pos;
    private Vector3 offset;
    private Color halfTransparency = new Color(1, 1, 1, 0.5f);
    private List<EnvironmentCustomizationSlot> slots;

    private void OnEnable()
    {
        GetTargetPosition();
        // Levels below 3 show the bubble at half opacity with its collider off; from level 3 on it
        // is opaque and clickable.
        if (LevelController.Instance.GetCurrentLevel() < 3)
        {
            UIHelper.Instance.SetTransparencyAndColliderForWidget(gameObject, 0.5f);
            ButtonCollider.enabled = false;
            LevelLineRenderer.SetColors(halfTransparency, halfTransparency);
        }
        else
        {
            UIHelper.Instance.SetTransparencyAndColliderForWidget(gameObject);
            ButtonCollider.enabled = true;
            LevelLineRenderer.SetColors(Color.white, Color.white);
        }

        updatePosition = true;
    }

    private void GetTargetPosition()
    {
        slots = new List<EnvironmentCustomizationSlot>();
        int currentStage = StageController.Instance.GetActualStageIndex();
        foreach (EnvironmentCustomizationSlot slot in EnvironmentCustomizationController.Instance.GetCustomizationSlots())
        {
            if (slot.GetSceneID() == currentStage)
            {
                slots.Add(slot);
            }
        }

        // Start value for the search for the largest world x; with several slots, one at x of -10
        // or less is never picked.
        float index = -10.0f;
        if (slots.Count > 1)
        {
            foreach (EnvironmentCustomizationSlot slot in slots)
            {
                if (slot.transform.position.x > index)
                {
                    index = slot.transform.position.x;
                    target = slot.gameObject;
                    SetTargetOffset(slot);
                }
            }
        }
        else
        {
            // A single slot is taken directly.
            target = slots[0].gameObject;
            SetTargetOffset(slots[0]);
        }
    }

    private void SetTargetOffset(EnvironmentCustomizationSlot slot)
    {
        EnvironmentCustomizationSlotType lower = slot.GetEnvironmentCustomizationSlotType();

        // Only universal slots set the offset, two units up; other types keep the previous offset,
        // zero at first.
        if (lower == EnvironmentCustomizationSlotType.UniversalEnvironmentSlot)
        {
            offset = new Vector3(0, 2, 0);
        }


    }

    private void OnDisable()
    {
        updatePosition = false;
    }

    private void FixedUpdate()
    {
        if (updatePosition)
            SetTargetPositionAndLineRenderer();
    }

    private void SetTargetPositionAndLineRenderer()
    {
        // Projects the offset target to viewport space, 0 to 1 across the screen, then scales it
        // to UI units; with a width factor of 1 on a 1920-pixel screen, a viewport x of 0.5
        // becomes 960.
        pos = Camera.main.WorldToViewportPoint(target.transform.position + offset);
        pos.x *= UIHelper.Instance.GetWidthOffsetFactor() * Screen.width;
        pos.y *= UIHelper.Instance.GetHeightOffsetFactor() * Screen.height;
        pos.z = 0;

        Target.transform.localPosition = pos;

        // Both line ends use z 10, while the marker sits at z 0.
        pos.z = 10;

        LevelLineRenderer.SetPosition(0, pos);
        LevelLineRenderer.SetPosition(1, new Vector3(Button.transform.localPosition.x, Button.transform.localPosition.y, 10));

    }
}
