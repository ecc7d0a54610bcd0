/// <summary>
/// Static holder for many small enums covering animation, input, UI, tutorial, minigame and
/// platform state, each referenced as Enums.Name.Member. The class has no members besides these
/// nested types. Most of them count from 0 in declaration order, so a default field takes the first
/// member and inserting a member shifts every later value. Several set explicit numbers instead,
/// and a few share member names with other enums while giving them different values, so integers
/// cannot be passed between them unchanged.
/// </summary>
public static class Enums
{
	/// <summary>
	/// None sits at 26, not 0, so a default field holds TurnLeft90; the first seven members match
	/// WalkAnimationType by name and value.
	/// </summary>
	public enum AnimationType
	{
		TurnLeft90,
		TurnRight90,
		TurnLeft180,
		TurnRight180,
		WalkForwardLeft,
		WalkForwardRight,
		StepForward,
		CatchSnow,
		CloseMouth,
		Coughing,
		Eating,
		Freezing,
		HappyJump,
		HoldHead,
		Hungry,
		Struggle,
		OpenMenu,
		OpenMouth,
		RunnyNose,
		Sick,
		Sunbath,
		Uncleaned,
		Waving,
		Wash,
		WatchSky,
		Yawn,
		None,
		LiftUpHappy,
		Bored,
		Blinded,
		Full,
		Refuse,
		Unhappy,
		Sleeping,
		Tickle,
		Pet,
		ProtectHead,
		Bubble,
		HappyMood,
		FallDown,
		LandingOnBack,
		KickUp,
		TwistRight,
		Windy,
		TwistLeft,
		PullAwayLeft,
		PullAwayRight,
		Sweat,
		TwistLeft02,
		TwistLeft03,
		TwistRight02,
		TwistRight03,
		Posing,
		Hiccup,
		Cleaned,
		Headbanger,
		Pee,
		SitDown,
		SitUp,
		PlayGames,
		LayDown,
		StandUpRight,
		StandUpLeft,
		ClapHandsIdle,
		ClapHandsLeft,
		ClapHandsRight,
		ClapHandsBoth,
		WalkAround,
		WalkBackToCenter,
		AsleepOnFeet,
		ScrapOnButt,
		Shaking,
		JumpIdle,
		JumpCharging,
		JumpEating,
		JumpAndFalling,
		JumpStart,
		PlayWithCell,
		Peace,
		Kiss,
		TakeMedicine,
		Bob,
		Blinking,
		Shy,
		ProtrudeTongue,
		Cuddle,
		Greet,
		PokeLeft,
		PokeRight,
		Idle,
		JumpSkateboard,
		PullAwayFront,
		PullAwayBack,
		PullAwayAndStandUp,
		PlayWithBallSoccer,
		PlayWithBallThrow,
		PlayWithRattleShake,
		PlayWithPacifierSuck,
		PlayWithBricksStack,
		PlayWithBricksBalance,
		PlayWithBricksBalanceStart,
		BotherSitting,
		PlayWithPacifierSuckStart,
		PlayWithRattleShakeStart,
		PlayWithBallBasketballStart,
		PlayWithBallBasketballLoop,
		Argue,
		PlayWithTeddyCuddly,
		PlayWithTeddyLooking,
		BotherStanding,
		Farting,
		LevelUpBaby,
		GrabForToySitting,
		Bugged,
		Sneezing,
		LevelUp,
		Evolution,
		Burb,
		Sleepy,
		BabyBorn,
		WakeUp,
		CrawlLeftStart,
		CrawlLeft,
		CrawlLeftEnd,
		CrawlRightStart,
		CrawlRight,
		CrawlRightEnd,
		Angry,
		LetMeSleep,
		WaspAttack,
		BirdShit,
		TurnRight30,
		TurnLeft30,
		JumpRopeIdle,
		JumpRopeJumpUp,
		StepBackward,
		StageJump,
		ToyMenu,
		Delighted01,
		Delighted02,
		Delighted03,
		ClapHandsDiag01,
		ClapHandsDiag02,
		ClapNoHands,
		DressUp,
		SuperboostSuccess,
		RefuseDrag,
		JumpCenter,
		JumpOpenMouth,
		MegaJumpStart,
		MegaJumpEnd,
		JumpAndFalling2,
		Spinning1,
		Spinning2,
		HighscoreScreen01,
		HighscoreScreen02,
		HighscoreScreen03,
		HighscoreScreen04,
		HighscoreScreen05,
		HighscoreScreen06,
		PhotoScreen01,
		PhotoScreen02,
		PhotoScreen03,
		PhotoScreen04,
		PhotoScreen05,
		PhotoScreen06,
		PhotoScreen07,
		Grab01,
		Grab02,
		GrabAndCuddle01,
		GrabAndCuddle02,
		GrabAndCuddle03,
		/// <summary>
		/// PhotoScreen08 to PhotoScreen11 come after the grab members, so their values do not
		/// follow on from PhotoScreen01 to PhotoScreen07.
		/// </summary>
		PhotoScreen08,
		PhotoScreen09,
		PhotoScreen10,
		PhotoScreen11
	}

	public enum AnimationCategory
	{
		Illness,
		Special,
		Mood,
		BasicNeed,
		NeedSymptom,
		MoodReaction,
		EnvironmentInteraction,
		Other
	}

	public enum AnimationInterruption
	{
		ReactivateInput,
		DontReactivateInput
	}

	public enum Special
	{
		ChangeName,
		UseKarma
	}

	public enum Dimension
	{
		X,
		XY,
		XYZ
	}

	public enum WalkState
	{
		Stand,
		StartWalk,
		StopWalk,
		Walk,
		StepLeft,
		StepRight,
		RotatingBeforeWalk,
		RotatingToFaceCamera,
		Jump
	}

	/// <summary>
	/// Shares names and values 0 to 6 with the first seven members of AnimationType, but None is 7
	/// here and 26 there.
	/// </summary>
	public enum WalkAnimationType
	{
		TurnLeft90,
		TurnRight90,
		TurnLeft180,
		TurnRight180,
		WalkForwardLeft,
		WalkForwardRight,
		StepForward,
		None
	}

	public enum Side
	{
		Left,
		Right,
		Center
	}

	/// <summary>
	/// Android is 0 in both this enum and DeviceEnvironment, but the other members differ, so
	/// casting value 1 from one to the other turns Apple into Editor.
	/// </summary>
	public enum Platform
	{
		Android,
		Apple,
		Unknown
	}

	public enum DeviceEnvironment
	{
		Android,
		Editor,
		Iphone
	}

	public enum AppState
	{
		Live,
		Review,
		Debug
	}

	public enum DeviceClass
	{
		Low,
		Medium,
		High
	}

	/// <summary>
	/// None is last at 2, so a default field holds ApplicationPause.
	/// </summary>
	public enum AppExitMode
	{
		ApplicationPause,
		ApplicationQuit,
		None
	}

	/// <summary>
	/// Starts at 1, so a default field holds 0, which names no member; LocalizeValueAndID is 3, the
	/// bitwise OR of the other two, though the enum has no Flags attribute.
	/// </summary>
	public enum LocalizationType
	{
		LocalizeValue = 1,
		LocalizeID,
		LocalizeValueAndID
	}

	/// <summary>
	/// Names overlap with the top-level ConditionType but values differ: Hunger is 2 here and 1
	/// there, Fun 1 here and 2 there.
	/// </summary>
	public enum ConditionTyp
	{
		Hygene,
		Fun,
		Hunger,
		Mood,
		Evolution,
		Level
	}

	public enum ConditionComparator
	{
		Equal,
		NotEqual,
		Less,
		LessEqual,
		Greater,
		GreaterEqual
	}

	public enum DayTime
	{
		Morning,
		Noon,
		Afternoon,
		Evening,
		Night
	}

	public enum DayTimeState
	{
		SunSetOrRise,
		Day,
		Night
	}

	public enum BubbleFeedbackItemCategory
	{
		Illness,
		Dress,
		Nature,
		Dream,
		Food,
		Toy,
		WheelOfFortune,
		DailyTask,
		Gesture
	}

	/// <summary>
	/// None is 9 and LookAt 10, so a default field holds Animation, not None.
	/// </summary>
	public enum IkModes
	{
		Animation,
		Interaction,
		Jump,
		Clean,
		Lift,
		Struggle,
		BodyDrag,
		Pet,
		Tickle,
		None,
		LookAt
	}

	public enum IkSetWeights
	{
		Position,
		Rotation,
		Bouth
	}

	/// <summary>
	/// None is last at 4, so a default field holds SetAndLockAfter.
	/// </summary>
	public enum LockMode
	{
		SetAndLockAfter,
		Locked,
		UnlockNow,
		Unlocked,
		None
	}

	public enum MenuCategory
	{
		Food,
		Hygiene,
		Fun,
		FrogCustomization,
		TutorialToy,
		TutorialCustomization,
		TutorialMinigame,
		LevelCustomization
	}

	public enum Direction
	{
		Forward,
		Back,
		Left,
		Right,
		Up,
		Down,
		Center
	}

	/// <summary>
	/// None is 4, so a default field holds Happy.
	/// </summary>
	public enum Mood
	{
		Happy,
		Neutral,
		Sad,
		Thinking,
		None,
		NeutralSitting,
		Ill,
		Angry,
		Tired,
		Unhappy,
		Weird
	}

	public enum CharacterTyp
	{
		Frog,
		Dragon
	}

	public enum AutoSaveCause
	{
		None,
		InAppPurchase,
		InGameShop,
		Achievement,
		Minigames,
		Gestures,
		WheelOfFortune,
		DailyTasks,
		LevelUp,
		Timebreaker
	}

	public enum FrogMenuAction
	{
		OpenMenuLock,
		CloseMenuUnlock,
		CloseMenuLock
	}

	public enum Social
	{
		TakeScreenshot,
		Post,
		InviteFriend
	}

	/// <summary>
	/// None is last at 2, so a default field holds MountLeftHand.
	/// </summary>
	public enum MountPoint
	{
		MountLeftHand,
		MountRightHand,
		None
	}

	public enum TransformMode
	{
		Lerp,
		Slerp
	}

	public enum DragModus
	{
		Deadzone,
		Relativ,
		Contact
	}

	/// <summary>
	/// None is last at 3, so a default field holds ItemUsed.
	/// </summary>
	public enum AnalyticsType
	{
		ItemUsed,
		ItemBought,
		BoostMode,
		None
	}

	public enum MyAnimationEventTime
	{
		OnStart,
		OnEnd
	}

	public enum XpRewardType
	{
		IllnessChallenge,
		FullNeedHunger,
		FullNeedHygiene,
		FullNeedFun,
		FullNeedEnergy
	}

	public enum HandXRestriction
	{
		StopAtBodyCenter,
		StopAtFullHipRotation
	}

	public enum MultipleConditionLink
	{
		And,
		Or
	}

	public enum InputMode
	{
		Mouse,
		Touch,
		FingerGestures
	}

	public enum MultipleSoundBehaviour
	{
		PlayAllSounds,
		PlayRandomSound
	}

	public enum SoundPlayBehaviour
	{
		Play,
		PlayOneShot
	}

	public enum BallPlayMode
	{
		None,
		Soccer,
		Throw
	}

	/// <summary>
	/// Declared out of numeric order; sorted by value it runs Pacifier 19001, Rattle 19002, Teddy
	/// 19003, Bricks 19004, Ball 19005, Console 19006, None 19007, and no member is 0, so a default
	/// field holds an unnamed value.
	/// </summary>
	public enum ToyType
	{
		Ball = 19005,
		Rattle = 19002,
		Pacifier = 19001,
		Bricks = 19004,
		Teddy = 19003,
		Console = 19006,
		None = 19007
	}

	public enum ToyDropReason
	{
		Gesture,
		EndSequence
	}

	/// <summary>
	/// None is 6 and Any 7, after the six concrete parts.
	/// </summary>
	public enum BodyPart
	{
		Head,
		ArmLeft,
		ArmRight,
		Body,
		LegLeft,
		LegRight,
		None,
		Any
	}

	/// <summary>
	/// Only Head = 0 and Body = 3 match BodyPart by value; Arm, Leg, None and Any have other
	/// numbers there, so the two do not convert member for member by cast.
	/// </summary>
	public enum BodyType
	{
		Head,
		Arm,
		Leg,
		Body,
		None,
		Any
	}

	public enum StageNeedSlotType
	{
		None,
		Food,
		Hygiene,
		Fun,
		Energy
	}

	public enum FeetLayerOverride
	{
		None,
		ForceOn,
		ForceOff
	}

	public enum OpenMouthReason
	{
		Food,
		Medicine,
		Potion
	}

	// Tags of game objects, found with FindGameObjectWithTag(value.ToString()).
	public enum Gameobjects
	{
		IABController
	}

	// Physics layer numbers.
	public enum Layer
	{
		/// <summary>
		/// As a layer mask this layer is 1 &lt;&lt; 21, which is 2097152.
		/// </summary>
		CameraPath = 21
	}

	public enum Axis
	{
		X,
		Y,
		Z
	}

	public enum BlendMode
	{
		BlendOut,
		BlendIn
	}

	public enum DashboardView
	{
		RoadMap,
		Settings,
		Weather,
		Social,
		Credits
	}

	public enum DeltaPositionMode
	{
		Mean,
		MinMax,
		Add
	}

	public enum PositionAdjustment
	{
		MoveToTongueYPos,
		None
	}

	/// <summary>
	/// Steps count from OpenBundle = 1 to Tickle = 17; 0 has no member, so a default field names no
	/// step.
	/// </summary>
	public enum TutorialExplanationStep
	{
		OpenBundle = 1,
		CustomizeHat,
		Feed,
		Wash,
		WayToWash,
		Boring,
		Play,
		FunPoint,
		BoostMode,
		BoostModePlay,
		FirstPicture,
		XpStar,
		WeatherChange,
		Unprotected,
		ApplyCloth,
		Finish,
		Tickle
	}

	public enum WeatherTaskState
	{
		None,
		Done,
		Undone
	}

	public enum EnvCustSlot
	{
		North,
		East,
		South,
		West,
		Foliage,
		Event
	}

	public enum EnvEvents
	{
		None,
		Christmas
	}

	public enum EnvironmentLevelCustomizationSlotSize
	{
		MiddleEnvironmentSlotSize,
		BigEnvironmentSlotSize
	}

	public enum FreeCreditsCategory
	{
		DailyBonus,
		FacebookConnect,
		FacebookInvite,
		FacebookLike,
		AppOfTheDay,
		SponsorPay,
		RewardedVideo
	}

	public enum FroggyJumpPlatformPatternType
	{
		None,
		TutorialPassage,
		StartPassage,
		AcceleratorEasyPassage,
		FiveHighJumpsEasyPassage,
		AcceleratorNormalPassage,
		FiveHighJumpsNormalPassage,
		AcceleratorHardPassage,
		FiveHighJumpsHardPassage,
		FlyPassage,
		BrokenPassage,
		MovingHorizontalPassage,
		MovingVerticalEasyPassage,
		MovingVerticalHardPassage,
		WaspFollowingPassage
	}

	/// <summary>
	/// None is last at 14, so a default field holds Normal.
	/// </summary>
	public enum FroggyJumpPlatformType
	{
		Normal,
		Broken,
		MoveHorizontalBroken,
		MoveHorizontal,
		MoveVertical,
		MoveVerticalBroken,
		Accelerator,
		GameOver,
		Fly,
		FlyNormal,
		FlyBroken,
		Wasp,
		FiveHighJumps,
		CoinMagnet,
		None
	}

	/// <summary>
	/// LiftUp is set to 5 right after value 3, so 4 has no member; FallDownBack through Pet take 6
	/// to 9.
	/// </summary>
	public enum Gesture
	{
		PullFeetAway,
		SwipeBodyLeftRight1,
		SwipeBodyLeftRight2,
		SwipeBodyLeftRight3,
		LiftUp = 5,
		FallDownBack,
		Tickle,
		Poke,
		Pet
	}

	/// <summary>
	/// Values differ from Gesture: LiftUp is 0 here but 5 there, Poke 1 here but 8 there, and
	/// Tickle 4 here but 7 there.
	/// </summary>
	public enum GesturesType
	{
		LiftUp,
		Poke,
		PullAway,
		Spin,
		Tickle
	}

	/// <summary>
	/// Unknown = 0 is what an unset field holds.
	/// </summary>
	public enum IABCategory
	{
		Unknown,
		Coinpack,
		Karmapack,
		Special,
		Diamondpack,
		FreeCoin,
		FreeDiamond,
		Pack
	}

	public enum IabItemTag
	{
		None,
		BestPrice,
		Popular,
		Save33
	}
}
