/*
 * Precomputes integer hashes of animator state path strings so that other code can compare or
 * trigger frog animation states by int instead of by string. Every field is static readonly, so
 * Animator.StringToHash runs once per string when the class is first touched, not every frame. The
 * text before the first dot groups the states (Base Layer, Walking, Menu, Play with Ball and so
 * on). The same state name under two prefixes gives two unrelated hashes, so a caller must use the
 * constant of the group it is working in.
 */
using UnityEngine;

/// <summary>
/// Although it derives from MonoBehaviour, the class has only static fields, so each value is read
/// through the type name and needs no instance in the scene.
/// </summary>
public class AnimatorStates : MonoBehaviour 
{
	/// <summary>
	/// The hash is taken over the whole string, prefix included, and is case-sensitive. An int from
	/// the animator equals IdleState only if it came from exactly "Base Layer.Frog_idle". If the
	/// state is renamed in the controller but not here, comparisons against this field fail
	/// silently instead of throwing.
	/// </summary>
	public static readonly int 	IdleState 						= Animator.StringToHash("Base Layer.Frog_idle");
	public static readonly int 	CatchSnowState 					= Animator.StringToHash("Base Layer.Frog_catch_snow");
	public static readonly int 	UncleanedState 					= Animator.StringToHash("Base Layer.Frog_uncleaned");
	public static readonly int 	YawnState 						= Animator.StringToHash("Base Layer.Frog_yawn");
	public static readonly int 	FreezingState 					= Animator.StringToHash("Base Layer.Frog_freezing");
	public static readonly int 	SunbathState 					= Animator.StringToHash("Base Layer.Frog_sunbath");
	public static readonly int 	WatchSkyState 					= Animator.StringToHash("Base Layer.Frog_watch_sky");
	public static readonly int 	HungryState 					= Animator.StringToHash("Base Layer.Frog_hungry");
	public static readonly int 	BubbleState 					= Animator.StringToHash("Base Layer.Frog_bubble");
	public static readonly int 	BlindedState 					= Animator.StringToHash("Base Layer.Frog_blinded");
	public static readonly int 	ProtectHeadState 				= Animator.StringToHash("Base Layer.Frog_protect_head");
	public static readonly int 	WindyState 						= Animator.StringToHash("Base Layer.Frog_windy");
	public static readonly int 	SweatState 						= Animator.StringToHash("Base Layer.Frog_sweat");
	public static readonly int 	PeeState 						= Animator.StringToHash("Base Layer.Frog_pee");
	public static readonly int 	AsleepOnFeetState 				= Animator.StringToHash("Base Layer.Frog_asleep_on_feet");
	public static readonly int 	ScrapOnButtState 				= Animator.StringToHash("Base Layer.Frog_scrap_on_butt");
	/// <summary>
	/// ShakingState is the Base Layer shake; the state with the same short name under the Menu
	/// prefix has its own hash, ShakingMenuState.
	/// </summary>
	public static readonly int 	ShakingState 					= Animator.StringToHash("Base Layer.Frog_shaking");
	public static readonly int 	PlayWithCellState 				= Animator.StringToHash("Base Layer.Frog_play_with_cellphone");
	public static readonly int 	ShyState 						= Animator.StringToHash("Base Layer.Frog_shy");
	public static readonly int 	BurbState 						= Animator.StringToHash("Base Layer.Frog_burb");
	/// <summary>
	/// SleepyState is the Base Layer "Frog_sleepy"; SleepyAfterWakeupState hashes the same short
	/// name under "Sleeping Frog." and is a different int.
	/// </summary>
	public static readonly int 	SleepyState 					= Animator.StringToHash("Base Layer.Frog_sleepy");
	public static readonly int 	BotherStandingState 			= Animator.StringToHash("Base Layer.Frog_bother_standing");
	public static readonly int 	AngryState 						= Animator.StringToHash("Base Layer.Frog_angry");
	/// <summary>
	/// The field is named for sitting up from idle, but it hashes plain "Frog_sit_up" under Base
	/// Layer. It is distinct from the sit-up hashes of Play Games and the toy groups further down.
	/// </summary>
	public static readonly int 	SitupFromIdleState 				= Animator.StringToHash("Base Layer.Frog_sit_up");
	/// <summary>
	/// This hashes "Base Layer.Frog_bother", while BotherStandingState hashes
	/// "Frog_bother_standing". The Frog_bother states under Rattle, Pacifier, Bricks and Teddy are
	/// four further separate hashes.
	/// </summary>
	public static readonly int 	BotherSittingState 				= Animator.StringToHash("Base Layer.Frog_bother");
	public static readonly int 	WavingState 					= Animator.StringToHash("Base Layer.Frog_waving");
	public static readonly int 	GreetState 						= Animator.StringToHash("Base Layer.Frog_greet");
	public static readonly int 	PeaceState 						= Animator.StringToHash("Base Layer.Frog_peace");
	public static readonly int 	BobState 						= Animator.StringToHash("Base Layer.Frog_bob");
	public static readonly int 	BlinkingState 					= Animator.StringToHash("Base Layer.Frog_blinking");
	public static readonly int 	ProtrudeTongueState 			= Animator.StringToHash("Base Layer.Frog_protrude_tongue");
	public static readonly int 	CuddleState 					= Animator.StringToHash("Base Layer.Frog_cuddle");
	/// <summary>
	/// The Base suffix tells this apart from HappyMoodStateMenu and
	/// SuperboostChallengeHappyMoodState: one short name, "Frog_happy_mood", three different ints
	/// depending on the prefix. The same holds for the three happy-jump hashes.
	/// </summary>
	public static readonly int 	HappyMoodStateBase 				= Animator.StringToHash("Base Layer.Frog_happy_mood");
	public static readonly int 	HappyJumpStateBase 				= Animator.StringToHash("Base Layer.Frog_happy_jump");
	public static readonly int 	BoredState 						= Animator.StringToHash("Base Layer.Frog_bored");
	public static readonly int 	BuggedState 					= Animator.StringToHash("Base Layer.Frog_bugged");
	public static readonly int 	KissState 						= Animator.StringToHash("Base Layer.Frog_kiss");
	public static readonly int 	ArgueState 						= Animator.StringToHash("Base Layer.Frog_argue");
	public static readonly int	SickState 						= Animator.StringToHash("Base Layer.Frog_sick");
	public static readonly int	HoldHeadState 					= Animator.StringToHash("Base Layer.Frog_hold_head");
	public static readonly int	CoughingState 					= Animator.StringToHash("Base Layer.Frog_coughing");
	public static readonly int	RunnyNoseState 					= Animator.StringToHash("Base Layer.Frog_runny_nose");
	public static readonly int	HiccupState 					= Animator.StringToHash("Base Layer.Frog_hiccup");
	public static readonly int	FartingState 					= Animator.StringToHash("Base Layer.Frog_farting");
	/// <summary>
	/// The field name is spelled differently from the state string "Frog_sneezing". Only the string
	/// decides the hash, so the field name can change freely but the string cannot.
	/// </summary>
	public static readonly int	SneezeingState 					= Animator.StringToHash("Base Layer.Frog_sneezing");
	public static readonly int	HeadbangerState 				= Animator.StringToHash("Base Layer.Frog_headbanger");
	public static readonly int	LevelUpBabyState 				= Animator.StringToHash("Base Layer.Frog_baby_level_up");
	public static readonly int	LevelUpState 					= Animator.StringToHash("Base Layer.Frog_level_up");
	public static readonly int 	EvolutionState 					= Animator.StringToHash("Base Layer.Frog_evolution");
	/// <summary>
	/// The string reads "Frog_toy_menue" and must stay spelled exactly as the controller names it.
	/// The same goes for "Frog_open_menue" in MenuOpenState.
	/// </summary>
	public static readonly int 	ToyMenuState 					= Animator.StringToHash("Base Layer.Frog_toy_menue");
	public static readonly int 	WaspAttackState 				= Animator.StringToHash("Base Layer.Frog_wasp_attack");
	public static readonly int 	BirdShitState 					= Animator.StringToHash("Base Layer.Frog_bird_shit");
	/// <summary>
	/// These are three numbered variants with no shared array or count. Code that picks one of them
	/// has to list the three fields itself.
	/// </summary>
	public static readonly int	Delighted01State				= Animator.StringToHash("Base Layer.Frog_delighted_01");
	public static readonly int	Delighted02State				= Animator.StringToHash("Base Layer.Frog_delighted_02");
	public static readonly int	Delighted03State				= Animator.StringToHash("Base Layer.Frog_delighted_03");
	/// <summary>
	/// Walking-group states start here. The forward walks and the 90 and 180 degree turns all use
	/// the "Walking." prefix.
	/// </summary>
	public static readonly int	WalkFwdLeftState				= Animator.StringToHash("Walking.Frog_walk_forward_left");
	public static readonly int 	WalkFwdRightState 				= Animator.StringToHash("Walking.Frog_walk_forward_right");
	public static readonly int 	StepFwdState 					= Animator.StringToHash("Walking.Frog_step_forward");
	public static readonly int 	TurnLeft90State 				= Animator.StringToHash("Walking.Frog_turn_left_90");
	public static readonly int 	TurnRight90State 				= Animator.StringToHash("Walking.Frog_turn_right_90");
	public static readonly int 	TurnLeft180State 				= Animator.StringToHash("Walking.Frog_turn_left_180");
	public static readonly int 	TurnRight180State 				= Animator.StringToHash("Walking.Frog_turn_right_180");
    /// <summary>
    /// The 30 degree turns sit under "Play Games.", not "Walking.". No Walking-prefixed 30 degree
    /// turn hash exists in this class, so turning code must use these two.
    /// </summary>
    public static readonly int  TurnLeft30State                 = Animator.StringToHash("Play Games.Frog_turn_left_30");
    public static readonly int  TurnRight30State                = Animator.StringToHash("Play Games.Frog_turn_right_30");
	public static readonly int 	PlayGamesSitDownState 			= Animator.StringToHash("Play Games.Frog_sit_down");
	public static readonly int 	PlayGamesState 					= Animator.StringToHash("Play Games.Frog_play_games");
	public static readonly int 	PlayGamesSitUpState 			= Animator.StringToHash("Play Games.Frog_sit_up");
	/// <summary>
	/// StruggleState hashes "Frog_lift_up_unhappy". The field name and the state string differ, and
	/// the string is what the animator matches.
	/// </summary>
	public static readonly int 	StruggleState 					= Animator.StringToHash("Lift the Frog.Frog_lift_up_unhappy");
	public static readonly int 	LiftUpHappyState 				= Animator.StringToHash("Lift the Frog.Frog_lift_up_happy");
	public static readonly int 	LandingOnBackState 				= Animator.StringToHash("Lift the Frog.Frog_landing_on_back");
	public static readonly int 	FallDownState		 			= Animator.StringToHash("Lift the Frog.Frog_fall_down");
	/// <summary>
	/// "Frog_kick_up" appears under four prefixes: Lift the Frog here, plus Twist the Frog, Pull
	/// Feet Away and Jump Rope. That gives four distinct hashes, so checking a kick-up state means
	/// using the field that matches the current group.
	/// </summary>
	public static readonly int 	KickUpState				 		= Animator.StringToHash("Lift the Frog.Frog_kick_up");
	/// <summary>
	/// Menu-group states start here: washing, mouth open, eating, mouth closed, refusing, full,
	/// posing, medicine and dress-up. Several of them repeat Base Layer short names with different
	/// hashes.
	/// </summary>
	public static readonly int 	MenuOpenState			 		= Animator.StringToHash("Menu.Frog_open_menue");
	public static readonly int 	WashState				 		= Animator.StringToHash("Menu.Frog_wash");
	public static readonly int 	OpenMouthState					= Animator.StringToHash("Menu.Frog_open_mouth");
	public static readonly int 	EatingState						= Animator.StringToHash("Menu.Frog_eating");
	public static readonly int 	CloseMouthState					= Animator.StringToHash("Menu.Frog_close_mouth");
	public static readonly int 	RefuseState						= Animator.StringToHash("Menu.Frog_refuse");
	public static readonly int 	RefuseDragState					= Animator.StringToHash("Menu.Frog_refuse_drag");
	public static readonly int 	FullState						= Animator.StringToHash("Menu.Frog_full");
	public static readonly int 	PosingState						= Animator.StringToHash("Menu.Frog_posing");
	public static readonly int 	CleanedState					= Animator.StringToHash("Menu.Frog_cleaned");
	public static readonly int 	ShakingMenuState				= Animator.StringToHash("Menu.Frog_shaking");
	public static readonly int 	TakeMedicineState				= Animator.StringToHash("Menu.Frog_take_medicine");
	public static readonly int 	HappyMoodStateMenu 				= Animator.StringToHash("Menu.Frog_happy_mood");
	public static readonly int 	HappyJumpStateMenu 				= Animator.StringToHash("Menu.Frog_happy_jump");
	public static readonly int 	MenuDressUpState 				= Animator.StringToHash("Menu.Frog_Dress_Up");
	/// <summary>
	/// The crawling states use "Baby_" rather than "Frog_" names. Each side has a start, a loop and
	/// an end state, so a crawl to the left runs CrawlLeftStart, then CrawlLeft, then CrawlLeftEnd.
	/// </summary>
	public static readonly int 	CrawlLeftStartState 			= Animator.StringToHash("Crawling.Baby_start_crawl_left");
	public static readonly int 	CrawlRightStartState 			= Animator.StringToHash("Crawling.Baby_start_crawl_right");
	public static readonly int 	CrawlLeftState 					= Animator.StringToHash("Crawling.Baby_crawl_left");
	public static readonly int 	CrawlRightState 				= Animator.StringToHash("Crawling.Baby_crawl_right");
	public static readonly int 	CrawlLeftEndState 				= Animator.StringToHash("Crawling.Baby_end_crawl_left");
	public static readonly int 	CrawlRightEndState 				= Animator.StringToHash("Crawling.Baby_end_crawl_right");
	/// <summary>
	/// Twist the Frog has three levels per side. The first level has no "_01" suffix in its string,
	/// while levels two and three end in "_02" and "_03".
	/// </summary>
	public static readonly int 	TwistLeftState 					= Animator.StringToHash("Twist the Frog.Frog_twist_left");
	public static readonly int 	TwistLeft2State 				= Animator.StringToHash("Twist the Frog.Frog_twist_left_02");
	public static readonly int 	TwistLeft3State 				= Animator.StringToHash("Twist the Frog.Frog_twist_left_03");
	public static readonly int 	TwistRightState 				= Animator.StringToHash("Twist the Frog.Frog_twist_right");
	public static readonly int 	TwistRight2State 				= Animator.StringToHash("Twist the Frog.Frog_twist_right_02");
	public static readonly int 	TwistRight3State 				= Animator.StringToHash("Twist the Frog.Frog_twist_right_03");
	public static readonly int 	KickUpFromTwist3State 			= Animator.StringToHash("Twist the Frog.Frog_kick_up");
	/// <summary>
	/// Pull Feet Away group. Its stand-up-right state shares the short name "Frog_stand_up_right"
	/// with StandUpRightSleep, but the two prefixes make them different ints.
	/// </summary>
	public static readonly int 	PullAwayLeftState 				= Animator.StringToHash("Pull Feet Away.Frog_pull_away_left");
	public static readonly int 	PullAwayRightState 				= Animator.StringToHash("Pull Feet Away.Frog_pull_away_right");
	public static readonly int 	StandUpRightPullAwayState 		= Animator.StringToHash("Pull Feet Away.Frog_stand_up_right");
	public static readonly int 	StandUpLeftPullAwayState 		= Animator.StringToHash("Pull Feet Away.Frog_stand_up_left");
	public static readonly int 	PullAwayFrontState 				= Animator.StringToHash("Pull Feet Away.Frog_pull_away_front");
	public static readonly int 	PullAwayBackState 				= Animator.StringToHash("Pull Feet Away.Frog_pull_away_back");
	public static readonly int 	PullAwayAndStandUpState 		= Animator.StringToHash("Pull Feet Away.Frog_pull_away_and_stand_up");
	public static readonly int 	KickUpFromPullAwayBackState 	= Animator.StringToHash("Pull Feet Away.Frog_kick_up");
	public static readonly int 	PokeLeftState 					= Animator.StringToHash("Poke the Frog.Frog_poke_left");
	public static readonly int 	PokeRightState 					= Animator.StringToHash("Poke the Frog.Frog_poke_right");
	/// <summary>
	/// Sleeping Frog group: lying down, sleeping to either side, waking up and standing up.
	/// StandUpRightSleep has no "State" suffix but is built the same way as the others.
	/// </summary>
	public static readonly int 	SleepLeftState 					= Animator.StringToHash("Sleeping Frog.Frog_sleeping_left");
	public static readonly int 	SleepRightState 				= Animator.StringToHash("Sleeping Frog.Frog_sleeping_right");
	public static readonly int 	LayDownState 					= Animator.StringToHash("Sleeping Frog.Frog_lay_down");
	public static readonly int 	StandUpRightSleep 				= Animator.StringToHash("Sleeping Frog.Frog_stand_up_right");
	public static readonly int 	WakeUpState 					= Animator.StringToHash("Sleeping Frog.Frog_wakeup");
	public static readonly int 	SleepyAfterWakeupState 			= Animator.StringToHash("Sleeping Frog.Frog_sleepy");
	public static readonly int 	LetMeSleepState 				= Animator.StringToHash("Sleeping Frog.Frog_let_me_sleep");
	public static readonly int 	PetState 						= Animator.StringToHash("Pet the Frog.Frog_pet");
	public static readonly int 	TickleState						= Animator.StringToHash("Pet the Frog.Frog_tickle");
	/// <summary>
	/// Clap Hands group. The two diagonal states and the no-hands state use capitalised words in
	/// their strings ("Frog_Clap_Hands_Diagonal_01"), unlike the lower-case names above them.
	/// </summary>
	public static readonly int 	ClapHandsIdleState				= Animator.StringToHash("Clap Hands.Frog_clap_hands_idle");
	public static readonly int 	ClapHandsLeftState				= Animator.StringToHash("Clap Hands.Frog_clap_hands_left");
	public static readonly int 	ClapHandsRightState				= Animator.StringToHash("Clap Hands.Frog_clap_hands_right");
	public static readonly int 	ClapHandsBothState				= Animator.StringToHash("Clap Hands.Frog_clap_hands_both");
	public static readonly int 	ClapHandsDiagonal01State		= Animator.StringToHash("Clap Hands.Frog_Clap_Hands_Diagonal_01");
	public static readonly int 	ClapHandsDiagonal02State		= Animator.StringToHash("Clap Hands.Frog_Clap_Hands_Diagonal_02");
	public static readonly int 	ClapNoHandsState				= Animator.StringToHash("Clap Hands.Frog_Clap_No_Hands");
	/// <summary>
	/// Jumping Frog group. "Frog_jump_idle", "Frog_jump_open_mouth" and "Frog_jumping_and_falling"
	/// also appear under "FroggyJump.", and there each one hashes to a different int.
	/// </summary>
	public static readonly int 	JumpIdleState					= Animator.StringToHash("Jumping Frog.Frog_jump_idle");
	public static readonly int	JumpChargingState				= Animator.StringToHash("Jumping Frog.Frog_charging");
	public static readonly int	JumpStartState					= Animator.StringToHash("Jumping Frog.Frog_jump_start");
	public static readonly int	JumpOpenMouth					= Animator.StringToHash("Jumping Frog.Frog_jump_open_mouth");
	public static readonly int 	JumpEatingState					= Animator.StringToHash("Jumping Frog.Frog_jumping_and_eating");
	public static readonly int 	JumpAndFallingState				= Animator.StringToHash("Jumping Frog.Frog_jumping_and_falling");
	public static readonly int 	JumpSkateboardState				= Animator.StringToHash("Jumping Frog.Frog_jump_on_skateboard");
	/// <summary>
	/// Play with Ball group. Soccer and basketball each have a start state and a looping state.
	/// </summary>
	public static readonly int 	BallThrowState				    = Animator.StringToHash("Play with Ball.Frog_ball_throw");
	public static readonly int 	BallSoccerState				    = Animator.StringToHash("Play with Ball.Frog_soccer");
	public static readonly int 	BallSoccerStartState			= Animator.StringToHash("Play with Ball.Frog_soccer_start");
	public static readonly int	BallBasketballStartState		= Animator.StringToHash("Play with Ball.Frog_basketball_start");
	public static readonly int	BallBasketballLoopState			= Animator.StringToHash("Play with Ball.Frog_basketball_loop");
	public static readonly int	BallBotherState					= Animator.StringToHash("Play with Ball.Frog_bother_teeny");
	public static readonly int 	RattleShakeStartState 			= Animator.StringToHash("Play with Rattle.Frog_rattle_shake_start");
	public static readonly int 	RattleShakeState 				= Animator.StringToHash("Play with Rattle.Frog_rattle_shake");
	/// <summary>
	/// "Frog_sit_down" is hashed under five prefixes: Play Games, Rattle, Pacifier, Bricks and
	/// Teddy. A sit-down check therefore has to name the toy group it is in.
	/// </summary>
	public static readonly int 	RattleSitDownState 				= Animator.StringToHash("Play with Rattle.Frog_sit_down");
	public static readonly int 	RattleSitUpState 				= Animator.StringToHash("Play with Rattle.Frog_sit_up");
	public static readonly int 	RattleShakeBother 				= Animator.StringToHash("Play with Rattle.Frog_bother");
	public static readonly int 	PacifierSitDownState 			= Animator.StringToHash("Play with Pacifier.Frog_sit_down");
	public static readonly int 	PacifierSitUpState 				= Animator.StringToHash("Play with Pacifier.Frog_sit_up");
	public static readonly int 	PacifierSuckStartState 			= Animator.StringToHash("Play with Pacifier.Frog_pacifier_suck_start");
	public static readonly int 	PacifierSuckState 				= Animator.StringToHash("Play with Pacifier.Frog_pacifier_suck");
	public static readonly int 	PacifierBotherState 			= Animator.StringToHash("Play with Pacifier.Frog_bother");
	/// <summary>
	/// PacifierGrabState and TeddyGrabState share the short name "Frog_grab_toy" but not the hash.
	/// </summary>
	public static readonly int 	PacifierGrabState 				= Animator.StringToHash("Play with Pacifier.Frog_grab_toy");
	public static readonly int 	BrickSitDownState 				= Animator.StringToHash("Play with Bricks.Frog_sit_down");
	public static readonly int 	BrickSitUpState 				= Animator.StringToHash("Play with Bricks.Frog_sit_up");
	public static readonly int 	BrickBalanceStartState 			= Animator.StringToHash("Play with Bricks.Frog_bricks_balance_start");
	public static readonly int 	BrickBalanceState 				= Animator.StringToHash("Play with Bricks.Frog_bricks_balance");
	public static readonly int 	BrickStackState 				= Animator.StringToHash("Play with Bricks.Frog_bricks_stack");
	public static readonly int 	BrickBotherState 				= Animator.StringToHash("Play with Bricks.Frog_bother");
	public static readonly int 	TeddySitDownState 				= Animator.StringToHash("Play with Teddy.Frog_sit_down");
	public static readonly int 	TeddySitUpState 				= Animator.StringToHash("Play with Teddy.Frog_sit_up");
	public static readonly int 	TeddyCuddlyState 				= Animator.StringToHash("Play with Teddy.Frog_cuddly_teddy");
	public static readonly int 	TeddyLookingState 				= Animator.StringToHash("Play with Teddy.Frog_looking_at_teddy");
	public static readonly int 	TeddyBotherState 				= Animator.StringToHash("Play with Teddy.Frog_bother");
	public static readonly int 	TeddyGrabState 					= Animator.StringToHash("Play with Teddy.Frog_grab_toy");
	/// <summary>
	/// The Born group holds a single state.
	/// </summary>
	public static readonly int 	BabyBornState 					= Animator.StringToHash("Born.Frog_baby_born");
	public static readonly int 	JumpRopeIdleState 				= Animator.StringToHash("Jump Rope.Frog_jump_rope_idle");
	public static readonly int 	JumpRopeJumpUpState 			= Animator.StringToHash("Jump Rope.Frog_jump_up");
	/// <summary>
	/// The field name says fall, but the string is "Frog_pull_away_front", the same short name as
	/// PullAwayFrontState. The "Jump Rope." prefix keeps the two hashes apart, and
	/// JumpRopeStandUpState and JumpRopeFallBackState work the same way.
	/// </summary>
	public static readonly int 	JumpRopeFallFrontState 			= Animator.StringToHash("Jump Rope.Frog_pull_away_front");
	public static readonly int 	JumpRopeStandUpState 			= Animator.StringToHash("Jump Rope.Frog_pull_away_and_stand_up");
	public static readonly int 	JumpRopeStepBackwardState 		= Animator.StringToHash("Jump Rope.Frog_step_backward");
	public static readonly int 	JumpRopeFallBackState 			= Animator.StringToHash("Jump Rope.Frog_pull_away_back");
	public static readonly int 	JumpRopeKickUpState 			= Animator.StringToHash("Jump Rope.Frog_kick_up");
	/// <summary>
	/// Highscore screen states 01 to 06. The Photo group reuses the names 04 to 06 under its own
	/// prefix, and those are hashed separately at the end of the Photo block.
	/// </summary>
	public static readonly int 	HighscoreScreen01State 			= Animator.StringToHash("Highscore.Frog_Highscore_Screen_State_01");
	public static readonly int 	HighscoreScreen02State 			= Animator.StringToHash("Highscore.Frog_Highscore_Screen_State_02");
	public static readonly int 	HighscoreScreen03State 			= Animator.StringToHash("Highscore.Frog_Highscore_Screen_State_03");
	public static readonly int 	HighscoreScreen04State 			= Animator.StringToHash("Highscore.Frog_Highscore_Screen_State_04");
	public static readonly int 	HighscoreScreen05State 			= Animator.StringToHash("Highscore.Frog_Highscore_Screen_State_05");
	public static readonly int 	HighscoreScreen06State 			= Animator.StringToHash("Highscore.Frog_Highscore_Screen_State_06");
	/// <summary>
	/// Superboost Challenge repeats the angry, happy jump, happy mood and kiss state names from
	/// Base Layer, each with its own hash, and adds a success state of its own.
	/// </summary>
	public static readonly int 	SuperboostChallengeAngryState				= Animator.StringToHash("Superboost Challenge.Frog_angry");
	public static readonly int 	SuperboostChallengeSuccessState			    = Animator.StringToHash("Superboost Challenge.Frog_Superboost_Success");
	public static readonly int 	SuperboostChallengeHappyJumpState			= Animator.StringToHash("Superboost Challenge.Frog_happy_jump");
	public static readonly int 	SuperboostChallengeHappyMoodState			= Animator.StringToHash("Superboost Challenge.Frog_happy_mood");
	public static readonly int 	SuperboostChallengeKissState 			    = Animator.StringToHash("Superboost Challenge.Frog_kiss");
	public static readonly int 	StageJumpState 					= Animator.StringToHash("Stage.Frog_jump_stage");
	public static readonly int 	StageJumpCenterState 			= Animator.StringToHash("Stage.Frog_jump_center");
	public static readonly int 	StageJumpToFoodState 			= Animator.StringToHash("Stage.Frog_jump_to_food");
	public static readonly int 	StageJumpToHygieneState 		= Animator.StringToHash("Stage.Frog_jump_to_hygiene");
	/// <summary>
	/// The field name spells "Hygine", but the hashed string is "Frog_turn_start_hygiene". Code
	/// must use the field name as written.
	/// </summary>
	public static readonly int 	StageJumpTurnStartHygineState 	= Animator.StringToHash("Stage.Frog_turn_start_hygiene");
	public static readonly int 	StageJumpTurnStartFoodState 	= Animator.StringToHash("Stage.Frog_turn_start_food");
	public static readonly int 	StageJumpTurnEndHygieneState 	= Animator.StringToHash("Stage.Frog_turn_end_hygiene");
	/// <summary>
	/// FroggyJump group. The Mega Jump has start, loop and end states, and there are two spinning
	/// variants.
	/// </summary>
	public static readonly int 	FroggyJumpIdleState 			= Animator.StringToHash("FroggyJump.Frog_jump_idle");
	public static readonly int 	FroggyJumpOpenMouthState 		= Animator.StringToHash("FroggyJump.Frog_jump_open_mouth");
	public static readonly int 	FroggyJumpMegaJumpLoopState 	= Animator.StringToHash("FroggyJump.Frog_Mega_Jump_Loop");
	public static readonly int 	FroggyJumpMegaJumpStartState 	= Animator.StringToHash("FroggyJump.Frog_Mega_Jump_Start");
	public static readonly int 	FroggyJumpMegaJumpEndState 		= Animator.StringToHash("FroggyJump.Frog_Mega_Jump_End");
	public static readonly int 	FroggyJumpingAndFallingState 	= Animator.StringToHash("FroggyJump.Frog_jumping_and_falling");
	public static readonly int 	FroggyJumpSpinning01State 		= Animator.StringToHash("FroggyJump.Frog_Spinning_01");
	public static readonly int 	FroggyJumpSpinning02State 		= Animator.StringToHash("FroggyJump.Frog_Spinning_02");
	/// <summary>
	/// Photo screen states 01 to 14 are fourteen separate fields; nothing here indexes them by
	/// number.
	/// </summary>
	public static readonly int 	PhotoScreen01State 			= Animator.StringToHash("Photo.Frog_Photo_Screen_State_01");
	public static readonly int 	PhotoScreen02State 			= Animator.StringToHash("Photo.Frog_Photo_Screen_State_02");
	public static readonly int 	PhotoScreen03State 			= Animator.StringToHash("Photo.Frog_Photo_Screen_State_03");
	public static readonly int 	PhotoScreen04State 			= Animator.StringToHash("Photo.Frog_Photo_Screen_State_04");
	public static readonly int 	PhotoScreen05State 			= Animator.StringToHash("Photo.Frog_Photo_Screen_State_05");
	public static readonly int 	PhotoScreen06State 			= Animator.StringToHash("Photo.Frog_Photo_Screen_State_06");
	public static readonly int 	PhotoScreen07State 			= Animator.StringToHash("Photo.Frog_Photo_Screen_State_07");
	public static readonly int 	PhotoScreen08State 			= Animator.StringToHash("Photo.Frog_Photo_Screen_State_08");
	public static readonly int 	PhotoScreen09State 			= Animator.StringToHash("Photo.Frog_Photo_Screen_State_09");
	public static readonly int 	PhotoScreen10State 			= Animator.StringToHash("Photo.Frog_Photo_Screen_State_10");
	public static readonly int 	PhotoScreen11State 			= Animator.StringToHash("Photo.Frog_Photo_Screen_State_11");
	public static readonly int 	PhotoScreen12State 			= Animator.StringToHash("Photo.Frog_Photo_Screen_State_12");
	public static readonly int 	PhotoScreen13State 			= Animator.StringToHash("Photo.Frog_Photo_Screen_State_13");
	public static readonly int 	PhotoScreen14State 			= Animator.StringToHash("Photo.Frog_Photo_Screen_State_14");
	/// <summary>
	/// These three hash "Photo.Frog_Highscore_Screen_State_04" to "_06". They do not equal
	/// HighscoreScreen04State to 06State, which use the "Highscore." prefix.
	/// </summary>
	public static readonly int	PhotoHighscoreScreenState04State = Animator.StringToHash("Photo.Frog_Highscore_Screen_State_04");
	public static readonly int	PhotoHighscoreScreenState05State = Animator.StringToHash("Photo.Frog_Highscore_Screen_State_05");
	public static readonly int	PhotoHighscoreScreenState06State = Animator.StringToHash("Photo.Frog_Highscore_Screen_State_06");
	/// <summary>
	/// Grab group: two plain grabs and three grab-and-cuddle variants.
	/// </summary>
	public static readonly int	Grab01State                      = Animator.StringToHash("Grab.Frog_Grab_01");
	public static readonly int	Grab02State                      = Animator.StringToHash("Grab.Frog_Grab_02");
	public static readonly int	GrabAndCuddle01State             = Animator.StringToHash("Grab.Frog_Grab_And_Cuddle_01");
	/// <summary>
	/// 01 spells "And" with a capital, while 02 and 03 use "and". The hash is computed from the
	/// exact characters, so each string must keep its own casing to match its state.
	/// </summary>
	public static readonly int	GrabAndCuddle02State             = Animator.StringToHash("Grab.Frog_Grab_and_Cuddle_02");
    public static readonly int	GrabAndCuddle03State             = Animator.StringToHash("Grab.Frog_Grab_and_Cuddle_03");
}
