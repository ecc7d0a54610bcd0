using System;
using UnityEngine;

/// <summary>
/// This is all quality settings that concern resolution, frame rate, particle density and amount, etc.
/// </summary>
[Serializable]
public class MyResolution
{
	public int Width;
	public int Height;

	/// <summary>
	/// Not saved with the preset; filled in at run time.
	/// </summary>
	[NonSerialized]
	public int NativeWidth;
	[NonSerialized]
	public int NativeHeight;

	public DeviceSettings.ResolutionSettings ResolutionSettings = DeviceSettings.ResolutionSettings.KeepDefault;

    public int TargetFrameRate = 30;

}

[Serializable]
public class MyParticleSettings
{
	/// <summary>
	/// Multiplied with the max particle value of each particle system, so 0.5 halves it.
	/// </summary>
	public float MaxParticleFactor = 1.0f; //mutlipyint with the max value in particle systems
	public float EmissionFactor = 1.0f; //scales emission buffer etc.
	public bool GroundColision = true;
	public bool SubParticleSystems = true;
}

/// <summary>
/// This is all settings that specify one quality level. For example the quality for an IPhone 4S would 
/// should be set in this class.
/// </summary>
[Serializable]
public class MyQualitySetting
{
	public MyResolution Resolution;
	public MyParticleSettings ParticleSettings;

	public Enums.DeviceClass DeviceClass = Enums.DeviceClass.High;

	public float GetScaleFactor()
	{
		switch(Resolution.ResolutionSettings)
		{
		case DeviceSettings.ResolutionSettings.KeepDefault:
			return 1;
		case DeviceSettings.ResolutionSettings.TwoOverThreeOfNativeResolution:
			return 2.0f/3.0f;
		case DeviceSettings.ResolutionSettings.ThreeOverFourOfNativeResolution:
			return 3.0f/4.0f;
		case DeviceSettings.ResolutionSettings.HalfOfNativeResolution:
			return 0.5f;
		case DeviceSettings.ResolutionSettings.ThirdOfNativeResolution:
			// Rounded one third, so native sizes worked out from it may come out fractional rather
			// than whole.
			return 0.33333333f;
		}
		// Any setting not listed falls back to full resolution.
		return 1;
	}

	public Vector2 CalcNativeResolution()
	{
        // Divides the current screen size by the scale factor to recover the native size, so it
        // assumes the scaling has already been applied. For example, 640x480 at 2/3 gives 960x720.
        return new Vector2(Screen.width / GetScaleFactor(), Screen.height / GetScaleFactor());
	}
}

[Serializable]
public class MyQualitySettings
{
	public MyQualitySetting IPhone3GS;
	public MyQualitySetting IPhone4;
	public MyQualitySetting IPodTouch4Gen;
	public MyQualitySetting IPad2Gen;
	public MyQualitySetting IPhone4S;
	public MyQualitySetting IPad3Gen;
	public MyQualitySetting IPhone5;
	public MyQualitySetting IPhone5C;
	public MyQualitySetting IPhone5S;
	public MyQualitySetting IPhone6;
	public MyQualitySetting IPhone6Plus;
	public MyQualitySetting IPodTouch5Gen;
	public MyQualitySetting IPadMini1Gen;
	public MyQualitySetting IPadMini2Gen;
	public MyQualitySetting IPad4Gen;
	public MyQualitySetting IPad5Gen;

	/// <summary>
	/// Used for models of a known family that have no preset of their own.
	/// </summary>
	public MyQualitySetting IPhoneUnknown;
	public MyQualitySetting IPodTouchUnknown;
	public MyQualitySetting IPadUnknown;

	public MyQualitySetting AndroidLow;
	public MyQualitySetting AndroidMedium;
	public MyQualitySetting AndroidHigh;
}
