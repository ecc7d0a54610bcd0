namespace Zeitgeist.MiniGameController
{
	/// <summary>
	/// The mini game controller under the namespace that MG_7 imports and MG7_GUIManager names in
	/// full: the same controller as the global MiniGameController, reached through its Instance.
	/// </summary>
	public static class MiniGameController
	{
		public static global::MiniGameController Instance
		{
			get { return global::MiniGameController.Instance; }
		}
	}
}
