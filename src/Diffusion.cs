using System;

// The native share sheet's result events (the sharing plug-in behind ScreenshotTaker). The native
// side reports through ShareCompleted and ShareCancelled.
public static class Diffusion
{
	public static event Action<DiffusionPlatform> OnShareCompleted;
	public static event Action OnShareCancelled;

	public static void ShareCompleted(DiffusionPlatform platform)
	{
		if (OnShareCompleted != null)
		{
			OnShareCompleted(platform);
		}
	}

	public static void ShareCancelled()
	{
		if (OnShareCancelled != null)
		{
			OnShareCancelled();
		}
	}
}
