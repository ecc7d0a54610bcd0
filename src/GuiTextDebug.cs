// Debug text of the scripts that once went to an on-screen GUIText; it goes to the debug log, so
// it shows only while debugging is enabled.
public static class GuiTextDebug
{
	public static void Debug(string text)
	{
		DebugController.Log(text);
	}

	public static void DebugWarning(string text)
	{
		DebugController.LogWarning(text);
	}
}
