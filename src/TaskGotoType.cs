/// <summary>
/// What the go-to button of a Special task opens. The values are the task's target id and line up
/// with SpecialTaskActions: 1 change name, 2 wait or pay karma, 4 SponsorPay (free credits),
/// 5 screenshot/video, 7 coin package, 8 diamond package.
/// </summary>
public enum TaskGotoType
{
	Name = 1,
	Skip = 2,
	FreeCreditsFee = 3,
	FreeCredits = 4,
	WatchVideo = 5,
	Karma = 6,
	Coins = 7,
	KarmaOpen = 8
}
