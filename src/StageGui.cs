/// <summary>
/// The name GUIController uses for the stage GUI: the same component as StageGuiController.
/// </summary>
public static class StageGui
{
	public static StageGuiController Instance
	{
		get { return StageGuiController.Instance; }
	}
}
