/// <summary>
/// Per-gesture integer counters for a session; Clear sets all eight back to zero.
/// </summary>
public class GesturesPerSession
{
	public int Poke;

	public int Spin1;

	public int Spin2;

	public int Spin3;

	public int PullAway;

	public int Tickle;

	public int Fall;

	public int LiftUp;

	public void Clear()
	{
		Poke = 0;
		Spin1 = 0;
		Spin2 = 0;
		Spin3 = 0;
		PullAway = 0;
		Tickle = 0;
		Fall = 0;
		LiftUp = 0;
	}
}
