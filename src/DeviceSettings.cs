/*
 * Picks a quality preset for the running device once at startup, records the screen's native size
 * in it, and then scales the screen to shares of that size. Awake chooses the preset through
 * GetPresetForDevice, or builds a blank setting classed by memory and cores, so the getters below
 * can rely on a setting that has a Resolution. ChangeResolution always scales from the native size
 * saved in Awake, never from the current size. LowerResolutionForRecording and
 * RestoreQualitySettingsAfterVideoRecording can therefore switch back and forth without the size
 * drifting.
 */
using UnityEngine;

// The device's quality: the preset for this phone (QualitySettings, chosen by model on iOS and by
// memory and cores on Android), the screen resolution as a share of the native one, and the
// phone's auto sleep.
public class DeviceSettings : MonoBehaviour
{
    /// <summary>
    /// NOT_SET is the zero value and means nothing was chosen; the recording code also uses it to
    /// mean no setting is waiting to be restored.
    /// </summary>
    public enum ResolutionSettings
    {
        NOT_SET = 0,
        KeepDefault,
        AntiAliasing,
        ThirdOfNativeResolution,
        HalfOfNativeResolution,
        TwoOverThreeOfNativeResolution,
        ThreeOverFourOfNativeResolution
    }

    /// <summary>
    /// Set in Awake; the last DeviceSettings to wake wins, and it is null until one has.
    /// </summary>
    public static DeviceSettings Instance;

    public MyQualitySettings QualitySettings;
    public ResolutionSettings currentResolutionSettings = ResolutionSettings.NOT_SET;

    private MyQualitySetting deviceQualitySetting;
    private ResolutionSettings preVideoRecordingResolutionSettings = ResolutionSettings.NOT_SET;
    // The engine stand-in has no Screen.sleepTimeout yet; the wish is kept here.
    private bool isAutoSleepActive = true;

    private void Awake()
    {
        Instance = this;

        // A null preset comes back either when QualitySettings is unassigned or when the matching
        // preset field is empty, and both cases get the fallback below.
        deviceQualitySetting = GetPresetForDevice();
        if (deviceQualitySetting == null)
        {
            // The fallback is classed by GetAndroidDeviceClass on every platform, iOS included,
            // since that method reads only memory and core count.
            deviceQualitySetting = new MyQualitySetting { DeviceClass = GetAndroidDeviceClass() };
        }
        // Filling in the empty parts here lets later code use Resolution and ParticleSettings
        // without null checks.
        if (deviceQualitySetting.Resolution == null)
        {
            deviceQualitySetting.Resolution = new MyResolution();
        }
        if (deviceQualitySetting.ParticleSettings == null)
        {
            deviceQualitySetting.ParticleSettings = new MyParticleSettings();
        }
        // The screen size is read here, before any ChangeResolution call, so it holds the native
        // values; reading it after a resolution change would store a scaled size as native.
        deviceQualitySetting.Resolution.NativeWidth = Screen.width;
        deviceQualitySetting.Resolution.NativeHeight = Screen.height;

        Application.targetFrameRate = deviceQualitySetting.Resolution.TargetFrameRate;
    }

    public MyQualitySetting GetDeviceQualitySettings()
    {
        return deviceQualitySetting;
    }

    public Vector2 GetNativeResolution()
    {
        return new Vector2(deviceQualitySetting.Resolution.NativeWidth, deviceQualitySetting.Resolution.NativeHeight);
    }

    public bool IsHighQuality()
    {
        return deviceQualitySetting.DeviceClass == Enums.DeviceClass.High;
    }

    /// <summary>
    /// Compares the enum's underlying values, so it is true for Medium and for every class whose
    /// value is higher.
    /// </summary>
    public bool IsMinimumMediumQuality()
    {
        return deviceQualitySetting.DeviceClass >= Enums.DeviceClass.Medium;
    }

    // Sets the screen to the setting's share of the native resolution.
    public void ChangeResolution(MyQualitySetting qualitySetting)
    {
        // The new size is the native size saved in Awake times the setting's scale factor, rounded
        // to whole pixels, so repeated calls never compound. With a scale of 0.5, a native 1136 by
        // 640 screen becomes 568 by 320.
        currentResolutionSettings = qualitySetting.Resolution.ResolutionSettings;
        float scale = qualitySetting.GetScaleFactor();
        Screen.width = Mathf.RoundToInt(deviceQualitySetting.Resolution.NativeWidth * scale);
        Screen.height = Mathf.RoundToInt(deviceQualitySetting.Resolution.NativeHeight * scale);
    }

    // Video recording runs at half the native resolution; the setting before it comes back after.
    public void LowerResolutionForRecording()
    {
        // Each call overwrites the saved setting with the current one, so it should be matched by
        // one restore before the next call.
        preVideoRecordingResolutionSettings = currentResolutionSettings;
        ChangeResolution(new MyQualitySetting { Resolution = new MyResolution { ResolutionSettings = ResolutionSettings.HalfOfNativeResolution } });
    }

    public void RestoreQualitySettingsAfterVideoRecording()
    {
        // If the resolution was never changed before recording, the saved value is NOT_SET and
        // this returns without touching the screen.
        if (preVideoRecordingResolutionSettings == ResolutionSettings.NOT_SET)
        {
            return;
        }
        ChangeResolution(new MyQualitySetting { Resolution = new MyResolution { ResolutionSettings = preVideoRecordingResolutionSettings } });
        preVideoRecordingResolutionSettings = ResolutionSettings.NOT_SET;
    }

    public ResolutionSettings GetPreVideoRecordingResolutionSettings()
    {
        return preVideoRecordingResolutionSettings;
    }

    public void StartAutoSleepTimer()
    {
        isAutoSleepActive = true;
    }

    public void StopAutoSleepTimer()
    {
        isAutoSleepActive = false;
    }

    /// <summary>
    /// Every platform other than the iPhone player, the editor included, takes the Android branch.
    /// On iOS an exact model string picks a preset; otherwise the prefix decides, and anything not
    /// starting with iPhone or iPod gets IPadUnknown.
    /// </summary>
    private MyQualitySetting GetPresetForDevice()
    {
        if (QualitySettings == null)
        {
            return null;
        }

        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            switch (GetAndroidDeviceClass())
            {
                case Enums.DeviceClass.High:
                    return QualitySettings.AndroidHigh;
                case Enums.DeviceClass.Medium:
                    return QualitySettings.AndroidMedium;
                default:
                    return QualitySettings.AndroidLow;
            }
        }

        string model = SystemInfo.deviceModel;
        switch (model)
        {
            case "iPhone2,1": return QualitySettings.IPhone3GS;
            case "iPhone3,1": case "iPhone3,2": case "iPhone3,3": return QualitySettings.IPhone4;
            case "iPhone4,1": return QualitySettings.IPhone4S;
            case "iPhone5,1": case "iPhone5,2": return QualitySettings.IPhone5;
            case "iPhone5,3": case "iPhone5,4": return QualitySettings.IPhone5C;
            case "iPhone6,1": case "iPhone6,2": return QualitySettings.IPhone5S;
            case "iPhone7,2": return QualitySettings.IPhone6;
            case "iPhone7,1": return QualitySettings.IPhone6Plus;
            case "iPod4,1": return QualitySettings.IPodTouch4Gen;
            case "iPod5,1": return QualitySettings.IPodTouch5Gen;
            case "iPad2,1": case "iPad2,2": case "iPad2,3": case "iPad2,4": return QualitySettings.IPad2Gen;
            case "iPad2,5": case "iPad2,6": case "iPad2,7": return QualitySettings.IPadMini1Gen;
            case "iPad3,1": case "iPad3,2": case "iPad3,3": return QualitySettings.IPad3Gen;
            case "iPad3,4": case "iPad3,5": case "iPad3,6": return QualitySettings.IPad4Gen;
            case "iPad4,1": case "iPad4,2": case "iPad4,3": return QualitySettings.IPad5Gen;
            case "iPad4,4": case "iPad4,5": case "iPad4,6": return QualitySettings.IPadMini2Gen;
        }

        if (model.StartsWith("iPhone"))
        {
            return QualitySettings.IPhoneUnknown;
        }
        if (model.StartsWith("iPod"))
        {
            return QualitySettings.IPodTouchUnknown;
        }
        return QualitySettings.IPadUnknown;
    }

    // At least 1.5 GB and four cores is high, at least 1 GB is medium.
    private static Enums.DeviceClass GetAndroidDeviceClass()
    {
        // systemMemorySize is in megabytes. A device with 2048 MB and two cores is Medium, since
        // High needs both limits; 999 MB is Low whatever the core count.
        if (SystemInfo.systemMemorySize >= 1500 && SystemInfo.processorCount >= 4)
        {
            return Enums.DeviceClass.High;
        }
        if (SystemInfo.systemMemorySize >= 1000)
        {
            return Enums.DeviceClass.Medium;
        }
        return Enums.DeviceClass.Low;
    }
}
