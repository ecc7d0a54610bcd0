/*
 * Represents one card of the memory mini-game and animates it with iTween. A tap counts only when
 * the card is idle and the manager is waiting for a tap. The card then flips and reports its index
 * and number to the manager, which owns the play state. Flipping back clears the rotating flag
 * through an iTween completion callback, and the X-ray show-and-hide spin toggles a static flag
 * shared by every card. Setup methods size all layered sprites and the collider, and choose which
 * face is visible.
 */
using UnityEngine;


public class MiniGameMemoryCard : MonoBehaviour {

    /// <summary>
    /// Assigned through the Manager property. OnClick uses it without a null check, so it must be
    /// set before the card can be tapped.
    /// </summary>
    private MiniGameMemoryController manager;
    public enum SpecialCard
    {
        None = 0,
        XRay = 1,
        TimeBonus = 2,
        Bonus = 3
    }

    public SpecialCard specialCard;

    public  bool isSolved;
    /// <summary>
    /// Static, so one value is shared by every card. It is true from the start of an X-ray spin
    /// until the hide spin completes.
    /// </summary>
    public static bool IsXRayStarted;
    public UISprite sprite;
    public LayerMask MemoryCardLayerMask;
    public GameObject Background;
    public GameObject CardForeground;
    public GameObject Card;
    public GameObject QuestionMark;
    public UISprite CardPad;
    public UISprite BackgroundPad;

    public GameObject CardBonusTime;
    public GameObject CardBonusCoin;
    public GameObject CardBonusXRay;
    public UISprite BonusTimeForeground;
    public UISprite BonusCoinForeground;
    public UISprite BonusXRayForeground;
    public UISprite BonusTimePad;
    public UISprite BonusCoinPad;
    public UISprite BonusXRayPad;
    public UISprite BonusTimeSprite;
    public UISprite BonusCoinSprite;
    public UISprite BonusXRaySprite;

    public RewardType RewardType;
    public int       RewardValue;

    /// <summary>
    /// Both hold -1 until set through CardNumber and Index.
    /// </summary>
    private int cardNumber = -1;
    private int index = -1;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private bool isRotating;
    private Vector3 shakeAmount = new Vector3(0, 0, 10f);
    private Ray ray;
    private RaycastHit hit;

    private float cardRotationTime = 0.15f;

    private float originalSize = 150f;

	void OnClick() {
		// The isRotating guard blocks further taps while the card is turned; only the completed
		// flip-back clears it.
		if (isRotating == false && manager.playState == MiniGameMemoryController.PlayState.WaitingForTap)
        {
            // The state moves on before the report, so taps on other cards are refused until the
            // manager sets WaitingForTap again.
            manager.playState = MiniGameMemoryController.PlayState.WaitingForTapCheck;
            isRotating = true;
            // iTween multiplies RotateBy amounts by 360, so -0.5 turns the card 180 degrees around
            // y.
            RotateCard(false);
            manager.CheckRotatedCard(Index, CardNumber);
        }
	}
	public void SetSpriteName(string spriteName) {
		sprite.spriteName = spriteName;
	}

    public void SetSizeOfAllComponents(Vector3 size) {
        Background.GetComponent<UISprite>().width = (int)size.x;
        Background.GetComponent<UISprite>().height = (int)size.y;
        BonusTimeForeground.width = (int)size.x;
        BonusCoinForeground.width = (int)size.x;
        BonusXRayForeground.width = (int)size.x;
        BonusTimePad.width = (int)size.x;
        BonusCoinPad.width = (int)size.x;
        BonusXRayPad.width = (int)size.x;
        CardPad.width = (int)size.x;
        BackgroundPad.width = (int)size.x;
        BonusTimeForeground.height = (int)size.y;
        BonusCoinForeground.height = (int)size.y;
        BonusXRayForeground.height = (int)size.y;
        BonusTimePad.height = (int)size.y;
        BonusCoinPad.height = (int)size.y;
        BonusXRayPad.height = (int)size.y;
        CardPad.height = (int)size.y;
        BackgroundPad.height = (int)size.y;
        CardForeground.GetComponent<UISprite>().width = (int)size.x;
        CardForeground.GetComponent<UISprite>().height = (int)size.y;
        GetComponent<BoxCollider>().size = size;
        // Inner icons scale from their size on a 150-wide card. A 120-wide card gives a factor of
        // 0.8, which makes the question mark 41 by 64 and the icons 80 by 80 after the int cast.
        float factor = (size.x / originalSize);
         QuestionMark.GetComponent<UISprite>().width =  (int)(52 * factor);
        QuestionMark.GetComponent<UISprite>().height = (int)(80 * factor);
        sprite.GetComponent<UISprite>().width = (int)(100 * factor);
        sprite.GetComponent<UISprite>().height = (int)(100 * factor);
        BonusTimeSprite.width = (int)(100 * factor);
        BonusCoinSprite.width = (int)(100 * factor);
        BonusXRaySprite.width = (int)(100 * factor);
        BonusTimeSprite.height = (int)(100 * factor);
        BonusCoinSprite.height = (int)(100 * factor);
        BonusXRaySprite.height = (int)(100 * factor);
    }

    public void InitStartRotation() {

        // Each card spins two full turns back, taking a random time between 1 and 2 seconds.
        float startRotationTime = UnityEngine.Random.Range(1f,2f);
        iTween.RotateBy(gameObject, iTween.Hash("y", -2f, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", startRotationTime));
    }
    public void RotateCard(bool back) {
        if (back) {
            // Only the flip back registers SetRotationToFalse, so a card turned face-up stays
            // locked until it is turned back.
            iTween.RotateBy(gameObject, iTween.Hash("y", 0.5f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", cardRotationTime, "onComplete", "SetRotationToFalse", "onCompleteTarget", gameObject));

        } else {
            iTween.RotateBy(gameObject, iTween.Hash("y", -0.5f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", cardRotationTime));

        }

    }
    public void ShakeCard() {
        iTween.ShakeRotation(gameObject, iTween.Hash("amount", shakeAmount, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", 1f));
    }

    public void SpinCardShow() {
        // The flag is raised here and lowered in XRayFinished after the show (0.5 s), the hold
        // (1.5 s delay) and the hide (0.5 s), about 2.5 s in all.
        IsXRayStarted = true;

        iTween.RotateBy(gameObject, iTween.Hash("y", -0.5f, "easetype", iTween.EaseType.easeInOutBack, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "SpinCardHide", "onCompleteTarget", gameObject));
    }

    public void SpinCardHide() {
      
        // With no onCompleteTarget given, iTween sends XRayFinished to this card's own object. The
        // two half turns add up to a full turn, leaving the card face-down again.
        iTween.RotateBy(gameObject, iTween.Hash("delay", 1.5f, "y", -0.5f, "easetype", iTween.EaseType.easeInOutBack, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "XRayFinished"));
    }

    void XRayFinished() {
        IsXRayStarted = false;
    }

    public void MoveCard(Vector3 newPositon) {
        iTween.MoveTo(gameObject, iTween.Hash("position", newPositon, "isLocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeOutBack, "time", 1f));
    }

    public void ShakingCardsAfterWin() {
       // After the shake, HideCard flips the card back, and that tween's callback clears
       // isRotating.
       iTween.ShakeRotation(gameObject, iTween.Hash("amount", shakeAmount, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", 1f, "onComplete", "HideCard", "onCompleteTarget", gameObject));
    }
    void SetRotationToFalse() {
        isRotating = false;
    }
    /// <summary>
    /// Every face is switched off first. SpecialCard.None therefore leaves all faces hidden, the
    /// normal card included.
    /// </summary>
    public void SetSpecial(SpecialCard specialCard) {
        this.specialCard = specialCard;
        CardForeground.SetActive(false);
        Card.SetActive(false);
        CardBonusCoin.SetActive(false);
        CardBonusTime.SetActive(false);
        CardBonusXRay.SetActive(false);
        switch (specialCard) {
        case SpecialCard.Bonus:
            CardBonusCoin.SetActive(true);
            break;
        case SpecialCard.TimeBonus:
            CardBonusTime.SetActive(true);
            break;
        case SpecialCard.XRay:
            CardBonusXRay.SetActive(true);
            break;
        }
    }
    public void SetReward(RewardType rewardType, int rewardValue)
    {
        this.RewardType = rewardType;
        this.RewardValue = rewardValue;
        // Any reward marks the card as Bonus, but unlike SetSpecial only the foreground is
        // switched off.
        specialCard = SpecialCard.Bonus;
        CardForeground.SetActive(false);
    }
    void HideCard() {
        RotateCard(true);
    }
    public Vector3 StartPosition {
        get { return startPosition; }
        set { startPosition = value; }
    }

    public Vector3 EndPosition {
        get { return endPosition; }
        set { endPosition = value; }
    }

    public int CardNumber {
        get { return cardNumber; }
        set { cardNumber = value; }
    }
    public int Index {
        get { return index; }
        set { index = value; }
    }
    public MiniGameMemoryController Manager {
        get { return manager; }
        set { manager = value; }
    }
}
