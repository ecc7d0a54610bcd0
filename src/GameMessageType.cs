/*
 * Lists the kinds of in-game messages, covering achievements, needs, social sharing, rewards,
 * invite codes and purchase restore results.
 */
using UnityEngine;

public enum GameMessageType
{
	/// <summary>
	/// Members take implicit values from 0 in declaration order, so inserting or reordering one
	/// shifts the number of every member after it.
	/// </summary>
	Achievement,
	Illness,
	Mood,
	Holiday,
	ItemLocked,
	FacebookInvite,
	FacebookLogin,
	FacebookLike,
	FacebookError,
	FacebookPost,
	FacebookInviteError,
    GpsError,
    Network,
    QuestTask,
    DailyReward,
    AppOfTheDayReward,
    SponsorReward,
    VideoReward,
    FacebookInviteReward,
    SaveImageSucceeded,
    LoadError,
    SaveImageFailed,
    FacebookEvent,
    AppOfTheDayDownloaded,
    CoinBoostBonus,
	EventTask,
	Help,
    SilentAchievement,
	VideoUploadFacebookResult,
	VideoUploadTwitterResult,
	VideoUploadYouTubeResult,
	VideoUploadKamCordResult,
    InviteCodeWelcome,
    InviteCodeError,
    InviteCodeInviteReward,
    ImageSharedSuccessful,
	InviteCodeShared,
	InviteCodeShareCanceled,
	PurchaseRestoredCompleted,
	PurchaseRestoredFailed,
}
