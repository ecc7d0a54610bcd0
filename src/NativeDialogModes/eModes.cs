namespace NativeDialogModes
{
	/// <summary>
	/// A list of possibilities to be used with the Show() method
	/// <param>WEBVIEW_DIALOG_MODE = It displayeds a default webview dialog with facebook mobile page</param>
	/// <param>FAST_APP_SWITCH_SHARE_DIALOG = It will attempt to open the best way to post on feed, in case app is not installed, the default web 				dialog will be shown</param>
	/// </summary>
	/// <returns>Nothing</returns> 
	public enum eModes
	{	
		/// <summary>
		/// Explicit 0 and 1; the web view dialog is also what an unset mode holds.
		/// </summary>
		WEBVIEW_DIALOG_MODE = 0,
		FAST_APP_SWITCH_SHARE_DIALOG = 1,
	}
}
