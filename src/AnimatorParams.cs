/// <summary>
/// Holds Animator parameter IDs, each computed once with Animator.StringToHash from the parameter's
/// name. Code such as AnimatorController can then set or reset parameters by integer ID instead of
/// hashing strings on every call. The names fall into families by prefix: Do, GoTo and Start
/// requests, Is flags, plus index, position and a few play parameters. Each string must match the
/// parameter name in the Animator Controller character for character, including case, because the
/// ID is nothing more than a hash of that string.
/// </summary>
public class AnimatorParams {

    /// <summary>
    /// Static readonly fields are initialized once, when the class is first used, so reading an ID
    /// later costs no hashing. Only the ID is stored, not the parameter's type, so the Set method a
    /// caller uses (bool, int, float or trigger) must match the type declared in the Animator
    /// Controller. Renaming a parameter there means changing the string here as well.
    /// </summary>
    public static readonly int BlobShadowAspectHash = UnityEngine.Animator.StringToHash("BlobShadowAspect");
    public static readonly int EvolutionIndexHash = UnityEngine.Animator.StringToHash("EvolutionIndex");
    public static readonly int FeetToGroundDistanceHash = UnityEngine.Animator.StringToHash("FeetToGroundDistance");
    public static readonly int IdleIndexHash = UnityEngine.Animator.StringToHash("IdleIndex");
    public static readonly int RefuseIndexHash = UnityEngine.Animator.StringToHash("RefuseIndex");
    public static readonly int SuperboostIndexHash = UnityEngine.Animator.StringToHash("SuperboostIndex");
    public static readonly int PosXHash = UnityEngine.Animator.StringToHash("PosX");
    public static readonly int PosYHash = UnityEngine.Animator.StringToHash("PosY");
    /// <summary>
    /// Do family. ResetAllAnimatorDoFlags reads and clears, as bools, any AnimationSettings
    /// parameter whose name starts with "Do" and is currently true. Names from this family
    /// registered there are therefore handled as bool parameters.
    /// </summary>
    public static readonly int DoBotherHash = UnityEngine.Animator.StringToHash("DoBother");
    public static readonly int DoChargeHash = UnityEngine.Animator.StringToHash("DoCharge");
    public static readonly int DoHitTheGroundHash = UnityEngine.Animator.StringToHash("DoHitTheGround");
    public static readonly int DoLiftupHash = UnityEngine.Animator.StringToHash("DoLiftup");
    public static readonly int DoOpenMenuHash = UnityEngine.Animator.StringToHash("DoOpenMenu");
    public static readonly int DoPetHash = UnityEngine.Animator.StringToHash("DoPet");
    public static readonly int DoPlayBallBasketballHash = UnityEngine.Animator.StringToHash("DoPlayBallBasketball");
    public static readonly int DoPlayClapHandsHash = UnityEngine.Animator.StringToHash("DoPlayClapHands");
    public static readonly int DoPlayGamesHash = UnityEngine.Animator.StringToHash("DoPlayGames");
    public static readonly int DoPlayWithBallSoccerHash = UnityEngine.Animator.StringToHash("DoPlayWithBallSoccer");
    public static readonly int DoPlayWithBallThrowHash = UnityEngine.Animator.StringToHash("DoPlayWithBallThrow");
    public static readonly int DoPlayWithBricksBalanceHash = UnityEngine.Animator.StringToHash("DoPlayWithBricksBalance");
    public static readonly int DoPlayWithBricksStackHash = UnityEngine.Animator.StringToHash("DoPlayWithBricksStack");
    public static readonly int DoPlayWithPacifierSuckHash = UnityEngine.Animator.StringToHash("DoPlayWithPacifierSuck");
    public static readonly int DoPlayWithRattleShakeHash = UnityEngine.Animator.StringToHash("DoPlayWithRattleShake");
    public static readonly int DoPlayWithTeddyCuddlyHash = UnityEngine.Animator.StringToHash("DoPlayWithTeddyCuddly");
    public static readonly int DoPlayWithTeddyLookingHash = UnityEngine.Animator.StringToHash("DoPlayWithTeddyLooking");
    public static readonly int DoSleepLeftHash = UnityEngine.Animator.StringToHash("DoSleepLeft");
    public static readonly int DoSleepRightHash = UnityEngine.Animator.StringToHash("DoSleepRight");
    public static readonly int DoStepForwardHash = UnityEngine.Animator.StringToHash("DoStepForward");
    public static readonly int DoTickleHash = UnityEngine.Animator.StringToHash("DoTickle");
    public static readonly int DoWalkForwardLeftHash = UnityEngine.Animator.StringToHash("DoWalkForwardLeft");
    public static readonly int DoWalkForwardRightHash = UnityEngine.Animator.StringToHash("DoWalkForwardRight");
    public static readonly int DoWashHash = UnityEngine.Animator.StringToHash("DoWash");
    public static readonly int DoOpenToyMenuHash = UnityEngine.Animator.StringToHash("DoOpenToyMenu");
    public static readonly int DoSuperboostHash = UnityEngine.Animator.StringToHash("DoSuperboost");
    /// <summary>
    /// ChallengeSuccess and the Is, Jump, Play and Sit entries below start with neither "Do" nor
    /// "Start". Neither bulk reset in AnimatorController matches them by name, even if they appear
    /// in AnimationSettings.
    /// </summary>
    public static readonly int ChallengeSuccessHash = UnityEngine.Animator.StringToHash("ChallengeSuccess");
    public static readonly int DoRefuseHash = UnityEngine.Animator.StringToHash("DoRefuse");
    public static readonly int DoGrabAndCuddleHash = UnityEngine.Animator.StringToHash("DoGrabAndCuddle");
    public static readonly int IsCleanedHash = UnityEngine.Animator.StringToHash("IsCleaned");
    public static readonly int IsFallingHash = UnityEngine.Animator.StringToHash("IsFalling");
    public static readonly int IsFullHash = UnityEngine.Animator.StringToHash("IsFull");
    public static readonly int IsInTutorialHash = UnityEngine.Animator.StringToHash("IsInTutorial");
    public static readonly int IsIllHash = UnityEngine.Animator.StringToHash("IsIll");
    /// <summary>
    /// JumpPacifierSuck and JumpPacifierSuckStart hash to unrelated IDs. The trailing "Start" does
    /// not make the second a Start name, because the bulk reset tests only the beginning of the
    /// name.
    /// </summary>
    public static readonly int JumpPacifierSuckHash = UnityEngine.Animator.StringToHash("JumpPacifierSuck");
    public static readonly int JumpPacifierSuckStartHash = UnityEngine.Animator.StringToHash("JumpPacifierSuckStart");
    public static readonly int PlayJumpGameHash = UnityEngine.Animator.StringToHash("PlayJumpGame");
    /// <summary>
    /// SitDoMoveFeet and SitDoRotateFeet contain "Do" but begin with "Sit", so the StartsWith("Do")
    /// test in ResetAllAnimatorDoFlags does not match them.
    /// </summary>
    public static readonly int SitDoMoveFeetHash = UnityEngine.Animator.StringToHash("SitDoMoveFeet");
    public static readonly int SitDoRotateFeetHash = UnityEngine.Animator.StringToHash("SitDoRotateFeet");
    /// <summary>
    /// GoTo family. AnimatorController writes GoToJumpIdle and GoToMenu with SetBool(true), and
    /// neither bulk reset matches the GoTo prefix, so neither reset clears these.
    /// </summary>
    public static readonly int GoToBabyBornHash = UnityEngine.Animator.StringToHash("GoToBabyBorn");
    public static readonly int GoToEvolutionHash = UnityEngine.Animator.StringToHash("GoToEvolution");
    public static readonly int GoToIdleHash = UnityEngine.Animator.StringToHash("GoToIdle");
    /// <summary>
    /// Set to true by AnimatorController.GoToJumpIdle, which then clears all cached sub-state
    /// machine flags.
    /// </summary>
    public static readonly int GoToJumpIdleHash = UnityEngine.Animator.StringToHash("GoToJumpIdle");
    public static readonly int GoToLiftUpHappyHash = UnityEngine.Animator.StringToHash("GoToLiftUpHappy");
    /// <summary>
    /// Set to true by AnimatorController.GotoMenu, only while the cached menu flag is set and
    /// MenuOpenState is not the current state.
    /// </summary>
    public static readonly int GoToMenuHash = UnityEngine.Animator.StringToHash("GoToMenu");
    public static readonly int GoToPlayWithBricksBalanceHash = UnityEngine.Animator.StringToHash("GoToPlayWithBricksBalance");
    public static readonly int GoToPlayWithBricksStackHash = UnityEngine.Animator.StringToHash("GoToPlayWithBricksStack");
    public static readonly int GoToPokeLeftHash = UnityEngine.Animator.StringToHash("GoToPokeLeft");
    public static readonly int GoToPokeRightHash = UnityEngine.Animator.StringToHash("GoToPokeRight");
    public static readonly int GoToPullAwayBackHash = UnityEngine.Animator.StringToHash("GoToPullAwayBack");
    public static readonly int GoToPullAwayFrontHash = UnityEngine.Animator.StringToHash("GoToPullAwayFront");
    public static readonly int GoToPullAwayLeftHash = UnityEngine.Animator.StringToHash("GoToPullAwayLeft");
    public static readonly int GoToPullAwayRightHash = UnityEngine.Animator.StringToHash("GoToPullAwayRight");
    public static readonly int GoToSleepLeftHash = UnityEngine.Animator.StringToHash("GoToSleepLeft");
    public static readonly int GoToSleepRightHash = UnityEngine.Animator.StringToHash("GoToSleepRight");
    /// <summary>
    /// Numbered variants are distinct parameters. GoToTwistLeft, GoToTwistLeft02 and
    /// GoToTwistLeft03 give three different IDs, so each needs its own parameter in the controller.
    /// </summary>
    public static readonly int GoToTwistLeft02Hash = UnityEngine.Animator.StringToHash("GoToTwistLeft02");
    public static readonly int GoToTwistLeft03Hash = UnityEngine.Animator.StringToHash("GoToTwistLeft03");
    public static readonly int GoToTwistLeftHash = UnityEngine.Animator.StringToHash("GoToTwistLeft");
    public static readonly int GoToTwistRight02Hash = UnityEngine.Animator.StringToHash("GoToTwistRight02");
    public static readonly int GoToTwistRight03Hash = UnityEngine.Animator.StringToHash("GoToTwistRight03");
    public static readonly int GoToTwistRightHash = UnityEngine.Animator.StringToHash("GoToTwistRight");
    /// <summary>
    /// GoToJumpCenter, GoToJumpFood and GoToJumpHygiene share words with the three jump-start
    /// states that InStageStateMachine counts as entry to the "Stage" sub-state machine.
    /// </summary>
    public static readonly int GoToJumpStageHash = UnityEngine.Animator.StringToHash("GoToJumpStage");
    public static readonly int GoToJumpCenterHash = UnityEngine.Animator.StringToHash("GoToJumpCenter");
    public static readonly int GoToJumpFoodHash = UnityEngine.Animator.StringToHash("GoToJumpFood");
    public static readonly int GoToJumpHygieneHash = UnityEngine.Animator.StringToHash("GoToJumpHygiene");
    public static readonly int GoToDressUpHash = UnityEngine.Animator.StringToHash("GoToDressUp");
    /// <summary>
    /// The clap variants differ only in suffix. GoToClapNoHands does not begin with
    /// "GoToClapHands", so matching on that longer prefix would miss it.
    /// </summary>
    public static readonly int GoToClapHandsBothHash = UnityEngine.Animator.StringToHash("GoToClapHandsBoth");
    public static readonly int GoToClapHandsLeftHash = UnityEngine.Animator.StringToHash("GoToClapHandsLeft");
    public static readonly int GoToClapHandsRightHash = UnityEngine.Animator.StringToHash("GoToClapHandsRight");
    public static readonly int GoToClapHandsDiag01Hash = UnityEngine.Animator.StringToHash("GoToClapHandsDiag01");
    public static readonly int GoToClapHandsDiag02Hash = UnityEngine.Animator.StringToHash("GoToClapHandsDiag02");
    public static readonly int GoToClapNoHandsHash = UnityEngine.Animator.StringToHash("GoToClapNoHands");
    /// <summary>
    /// Start family. When such a name is an AnimationSettings StartBoolName,
    /// ResetAllAnimatorStartFlags clears it with ResetTrigger, so these are handled as trigger
    /// parameters.
    /// </summary>
    public static readonly int StartArgueHash = UnityEngine.Animator.StringToHash("StartArgue");
    public static readonly int StartAsleepOnFeetHash = UnityEngine.Animator.StringToHash("StartAsleepOnFeet");
    public static readonly int StartBabyBornHash = UnityEngine.Animator.StringToHash("StartBabyBorn");
    public static readonly int StartBeeingAngryHash = UnityEngine.Animator.StringToHash("StartBeeingAngry");
    public static readonly int StartBirdShitHash = UnityEngine.Animator.StringToHash("StartBirdShit");
    public static readonly int StartBlindedHash = UnityEngine.Animator.StringToHash("StartBlinded");
    public static readonly int StartBlinkingHash = UnityEngine.Animator.StringToHash("StartBlinking");
    public static readonly int StartBobHash = UnityEngine.Animator.StringToHash("StartBob");
    public static readonly int StartBoredHash = UnityEngine.Animator.StringToHash("StartBored");
    public static readonly int StartBubbleHash = UnityEngine.Animator.StringToHash("StartBubble");
    public static readonly int StartBuggedHash = UnityEngine.Animator.StringToHash("StartBugged");
    public static readonly int StartBurbHash = UnityEngine.Animator.StringToHash("StartBurb");
    public static readonly int StartCatchSnowHash = UnityEngine.Animator.StringToHash("StartCatchSnow");
    public static readonly int StartCloseMouthHash = UnityEngine.Animator.StringToHash("StartCloseMouth");
    public static readonly int StartCoughingHash = UnityEngine.Animator.StringToHash("StartCoughing");
    public static readonly int StartCrawlEndHash = UnityEngine.Animator.StringToHash("StartCrawlEnd");
    public static readonly int StartCrawlLeftHash = UnityEngine.Animator.StringToHash("StartCrawlLeft");
    public static readonly int StartCrawlRightHash = UnityEngine.Animator.StringToHash("StartCrawlRight");
    public static readonly int StartCuddleHash = UnityEngine.Animator.StringToHash("StartCuddle");
    public static readonly int StartEatingHash = UnityEngine.Animator.StringToHash("StartEating");
    public static readonly int StartEvolutionHash = UnityEngine.Animator.StringToHash("StartEvolution");
    public static readonly int StartFartingHash = UnityEngine.Animator.StringToHash("StartFarting");
    public static readonly int StartFreezingHash = UnityEngine.Animator.StringToHash("StartFreezing");
    public static readonly int StartGreetHash = UnityEngine.Animator.StringToHash("StartGreet");
    public static readonly int StartHappyJumpHash = UnityEngine.Animator.StringToHash("StartHappyJump");
    public static readonly int StartHappyMoodHash = UnityEngine.Animator.StringToHash("StartHappyMood");
    public static readonly int StartHeadbangerHash = UnityEngine.Animator.StringToHash("StartHeadbanger");
    public static readonly int StartHiccupHash = UnityEngine.Animator.StringToHash("StartHiccup");
    public static readonly int StartHoldHeadHash = UnityEngine.Animator.StringToHash("StartHoldHead");
    public static readonly int StartHungryHash = UnityEngine.Animator.StringToHash("StartHungry");
    /// <summary>
    /// StartJumpEating, StartJumpFall and StartJump share a prefix but are separate IDs. The
    /// Animator compares whole hashes, and prefix matching happens only in the bulk resets, on the
    /// name strings.
    /// </summary>
    public static readonly int StartJumpEatingHash = UnityEngine.Animator.StringToHash("StartJumpEating");
    public static readonly int StartJumpFallHash = UnityEngine.Animator.StringToHash("StartJumpFall");
    public static readonly int StartJumpHash = UnityEngine.Animator.StringToHash("StartJump");
    public static readonly int StartJumpOnSkateboardHash = UnityEngine.Animator.StringToHash("StartJumpOnSkateboard");
    public static readonly int StartKissHash = UnityEngine.Animator.StringToHash("StartKiss");
    public static readonly int StartLetMeSleepHash = UnityEngine.Animator.StringToHash("StartLetMeSleep");
    public static readonly int StartLevelUpBabyHash = UnityEngine.Animator.StringToHash("StartLevelUpBaby");
    public static readonly int StartLevelUpHash = UnityEngine.Animator.StringToHash("StartLevelUp");
    public static readonly int StartOpenMouthHash = UnityEngine.Animator.StringToHash("StartOpenMouth");
    public static readonly int StartPeaceHash = UnityEngine.Animator.StringToHash("StartPeace");
    public static readonly int StartPeeHash = UnityEngine.Animator.StringToHash("StartPee");
    public static readonly int StartPlayWithCellHash = UnityEngine.Animator.StringToHash("StartPlayWithCell");
    public static readonly int StartPokeLeftHash = UnityEngine.Animator.StringToHash("StartPokeLeft");
    public static readonly int StartPokeRightHash = UnityEngine.Animator.StringToHash("StartPokeRight");
    public static readonly int StartPosingHash = UnityEngine.Animator.StringToHash("StartPosing");
    public static readonly int StartProtectHeadHash = UnityEngine.Animator.StringToHash("StartProtectHead");
    public static readonly int StartProtrudeTongueHash = UnityEngine.Animator.StringToHash("StartProtrudeTongue");
    public static readonly int StartRefuseHash = UnityEngine.Animator.StringToHash("StartRefuse");
    public static readonly int StartRunnyNoseHash = UnityEngine.Animator.StringToHash("StartRunnyNose");
    public static readonly int StartScrapOnButtHash = UnityEngine.Animator.StringToHash("StartScrapOnButt");
    public static readonly int StartShakingHash = UnityEngine.Animator.StringToHash("StartShaking");
    public static readonly int StartShyHash = UnityEngine.Animator.StringToHash("StartShy");
    public static readonly int StartSickHash = UnityEngine.Animator.StringToHash("StartSick");
    public static readonly int StartSleepyHash = UnityEngine.Animator.StringToHash("StartSleepy");
    public static readonly int StartSneezingHash = UnityEngine.Animator.StringToHash("StartSneezing");
    public static readonly int StartSunbathHash = UnityEngine.Animator.StringToHash("StartSunbath");
    public static readonly int StartSweatHash = UnityEngine.Animator.StringToHash("StartSweat");
    public static readonly int StartTakeMedicineHash = UnityEngine.Animator.StringToHash("StartTakeMedicine");
    /// <summary>
    /// Angle and side are part of each turn string, so every combination of 90 or 180 with Left or
    /// Right is its own parameter and ID.
    /// </summary>
    public static readonly int StartTurn180LeftHash = UnityEngine.Animator.StringToHash("StartTurn180Left");
    public static readonly int StartTurn180RightHash = UnityEngine.Animator.StringToHash("StartTurn180Right");
    public static readonly int StartTurn90LeftHash = UnityEngine.Animator.StringToHash("StartTurn90Left");
    public static readonly int StartTurn90RightHash = UnityEngine.Animator.StringToHash("StartTurn90Right");
    public static readonly int StartUncleanedHash = UnityEngine.Animator.StringToHash("StartUncleaned");
    public static readonly int StartWakeupHash = UnityEngine.Animator.StringToHash("StartWakeup");
    public static readonly int StartWaspAttackHash = UnityEngine.Animator.StringToHash("StartWaspAttack");
    public static readonly int StartWatchSkyHash = UnityEngine.Animator.StringToHash("StartWatchSky");
    public static readonly int StartWaveingHash = UnityEngine.Animator.StringToHash("StartWaveing");
    public static readonly int StartWindyHash = UnityEngine.Animator.StringToHash("StartWindy");
    public static readonly int StartYawnHash = UnityEngine.Animator.StringToHash("StartYawn");
    public static readonly int StartDressUpHash = UnityEngine.Animator.StringToHash("StartDressUp");
    public static readonly int StartGrabHash = UnityEngine.Animator.StringToHash("StartGrab");
    public static readonly int StartJumpUpHash = UnityEngine.Animator.StringToHash("StartJumpUp");
    /// <summary>
    /// PlayJumpRope sits among the Start entries but begins with "Play". ResetAllAnimatorStartFlags
    /// would skip it even if it were registered in AnimationSettings, while the two
    /// StartJumpRopeFall entries after it would be reset.
    /// </summary>
    public static readonly int PlayJumpRopeHash = UnityEngine.Animator.StringToHash("PlayJumpRope");
    public static readonly int StartJumpRopeFallFrontHash = UnityEngine.Animator.StringToHash("StartJumpRopeFallFront");
    public static readonly int StartJumpRopeFallBackHash = UnityEngine.Animator.StringToHash("StartJumpRopeFallBack");

}
