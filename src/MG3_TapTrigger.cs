/*
 * Handles one tap zone of the clap-hands minigame: the manager positions and arms it each round,
 * and NGUI press, drag and click events are judged against it. The collider is enabled only while
 * the manager is in Play. A tap on an armed zone not yet hit reports BubbleHit with the matching
 * hand's position and spawns a hand effect; a tap on an unarmed zone, on a miss zone, or on any
 * zone during NoHands reports BubbleMissed.
 */
using UnityEngine;

public class MG3_TapTrigger : MonoBehaviour
{
    public enum TapPosition
    {
        Top,
        Center,
        Bottom
    }

    private MG3_Manager manager;

    public GameObject FxClapHandLeft;
    public GameObject FxClapHandRight;

    private GameObject leftHand;
    private GameObject rightHand;

    private BoxCollider boxCollider;

    private bool isStart;

    private bool isActive;
    private bool isHit;
    /// <summary>
    /// Limits miss-zone and NoHands reports to one per press; each new press clears it.
    /// </summary>
    private bool missReported;

    public bool IsMissCollider;
    private Vector3 offset = new Vector3(0f, 0.2f, -0.5f);

    /// <summary>
    /// -1 selects the right hand slot; any other value selects the left.
    /// </summary>
    public int Direction;

    private void OnEnable()
    {
        this.manager = MG3_Manager.Instance;

        this.boxCollider = this.GetComponent<BoxCollider>();

        this.leftHand = GameObject.FindGameObjectWithTag("SlotHandLeft");
        this.rightHand = GameObject.FindGameObjectWithTag("SlotHandRight");
    }

    private void Update()
    {
        if (this.manager.CurrentPlayState == MG3_Manager.PlayState.Play)
        {
            this.boxCollider.enabled = true;
        }
        else
        {
            this.boxCollider.enabled = false;
        }
    }

    private void OnDrag()
    {
        this.OnClick();
    }

    /// <summary>
    /// Both press and release call OnClick; on normal zones the Hit flag keeps the release from
    /// counting again.
    /// </summary>
    private void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            this.missReported = false;
        }

        this.OnClick();
    }

    private void OnClick()
    {
        // when TapState is NoHands, the hands shall not be touched
        if (this.IsMissCollider || this.manager.CurrentTapState == MG3_Manager.TapState.NoHands)
        {
            if (!this.missReported)
            {
                this.missReported = true;
                this.manager.BubbleMissed();
            }
            return;
        }

        // Hit blocks repeat reports from dragging or release until ActivateTrigger or
        // DeactivateTrigger clears it, so an unarmed zone also reports only one miss.
        if (!this.Hit)
        {
            this.Hit = true;

            if (this.Direction == -1)
            {
                if (this.Active)
                {
                    Instantiate(this.FxClapHandRight, this.rightHand.transform.position + this.offset, this.FxClapHandRight.transform.rotation);
                }
            }
            else
            {
                if (this.Active)
                {
                    Instantiate(this.FxClapHandLeft, this.leftHand.transform.position + this.offset, this.FxClapHandLeft.transform.rotation);
                }
            }

            if (this.Active)
            {
                if (this.Direction == -1)
                {
                    this.manager.BubbleHit(this.rightHand.transform.position + this.offset);
                }
                else
                {
                    this.manager.BubbleHit(this.leftHand.transform.position + this.offset);
                }
            }
            else
            {
                this.manager.BubbleMissed();
            }
                
        }
    }

    /// <summary>
    /// The local y is a base height plus the offset: Top -125, Center -150, Bottom -205. Example:
    /// Center with offset 25 gives -125. Hit is cleared so the zone can report again.
    /// </summary>
    public void ActivateTrigger(TapPosition tapPosition, float offset, bool setColliderToActive)
    {
        Vector3 localPos = this.transform.localPosition;
        switch (tapPosition)
        {
            case TapPosition.Top:
                this.transform.localPosition = new Vector3(localPos.x, -125f + offset, localPos.z);
                break;

            case TapPosition.Center:
                this.transform.localPosition = new Vector3(localPos.x, -150f + offset, localPos.z);
                break;

            case TapPosition.Bottom:
                this.transform.localPosition = new Vector3(localPos.x, -205f + offset, localPos.z);
                break;

        }

        this.Hit = false;
        this.Active = setColliderToActive;
    }

    public void DeactivateTrigger()
    {
        this.Hit = false;
        this.Active = false;
    }

    public bool Active
    {
        get { return this.isActive; }
        set { this.isActive = value; }
    }

    public bool Hit
    {
        get { return this.isHit; }
        set { this.isHit = value; }
    }

}
