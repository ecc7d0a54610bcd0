// Stand-in for the Kamcord video recording plug-in (Kamcord, KamcordHUDLessCamera): recording starts and stops (logged, with the sound it
// would take: the game's own, or the voice the game feeds it when it turns the automatic audio off), nothing is captured or uploaded.
using System;
using UnityEngine;

public static class Kamcord
{
    public enum MetadataType { Undefined, Custom }

    public static event Action kamcordDidStartRecording, kamcordDidStopRecording, kamcordViewDidDisappear;
    public static event Action<string> videoThumbnailReadyAtFilePath;
    public static event Action<string, string> videoWillBeginUploading;
    public static event Action<string, bool> videoFinishedUploading, videoSharedToFacebook, videoSharedToTwitter, videoSharedToYoutube;
    public static event Action<string, string, bool> videoSharedTo;

    static bool recording, ownAudio;

    public static bool IsEnabled() { return true; }
    public static bool IsRecording() { return recording; }

    public static void StartRecording()
    {
        if (recording) return;
        recording = true;
        Debug.Log("Kamcord: recording the video with " + (ownAudio ? "the voice" : "the game's sound"));
        if (kamcordDidStartRecording != null) kamcordDidStartRecording();
    }

    public static void StopRecording()
    {
        if (!recording) return;
        recording = false;
        Debug.Log("Kamcord: recording stopped");
        if (kamcordDidStopRecording != null) kamcordDidStopRecording();
    }

    // The share and watch views are closed as soon as they open.
    public static void ShowView() { if (kamcordViewDidDisappear != null) kamcordViewDidDisappear(); }
    public static void ShowWatchView() { if (kamcordViewDidDisappear != null) kamcordViewDidDisappear(); }

    public static void SetFacebookAppID(string appId) { }
    public static void WhitelistDevice(string deviceName) { }
    public static void TurnOffAutomaticAudioRecording(bool turnOff) { ownAudio = turnOff; }
    public static void SetVideoFPS(int fps) { }
    public static void SetAudioSettings(int sampleRate, int channels) { }
    public static void WriteAudioData(float[] data, int frames) { }
    public static void SetVideoTitle(string title) { }
    public static void SetLevelAndScore(string level, double score) { }
    public static void SetDeveloperMetadata(MetadataType type, string displayKey, string value) { }
    public static void SetFacebookDescription(string description) { }
    public static void SetDefaultTweet(string tweet) { }
    public static void SetTwitterDescription(string description) { }
    public static void SetYouTubeSettings(string description, string tags) { }
    public static void SetDefaultEmailSubject(string subject) { }
    public static void SetDefaultEmailBody(string body) { }
}

public class KamcordHUDLessCamera : MonoBehaviour { }
