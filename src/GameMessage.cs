using System.Collections.Generic;

/// <summary>
/// One queued pop-up. Which optional fields are filled depends on MessageType, and Title and Text
/// usually hold localization keys.
/// </summary>
[System.Serializable]
public class GameMessage 
{
	// MessageType from where does the message come from
	public GameMessageType MessageType;
	
	// Optional achievement
	public MyAchievement Achievement;
	
	// Optional task
	public Task Task;
	/// <summary>
	/// Read only by RemoveExceptionInList, which removes queued messages by this value.
	/// </summary>
	public ExceptionTyp ExceptionTyp;

	public string Title;
	public string Text;
	public List<Reward> Rewards;
}
