/*
 * Runs an Android bug-report flow. A native EtceteraAndroid alert asks the user first, and a
 * static handler is attached just before it opens. On the positive button, an XML file with
 * platform, build id and device id is written to the persistent data path. The email composer then
 * opens with a device-info body and that file attached. Any button removes the handler again.
 * LaunchController.Instance, DeviceSettings.Instance and FacebookController.Instance must exist by
 * the time the report is collected.
 */
using System;
using UnityEngine;
using System.Xml;

public class BugReporter : MonoBehaviour
{
    public static BugReporter Instance = null;
    /// <summary>
    /// Recipient passed to the email composer.
    /// </summary>
    private static readonly string SupportEmailAdress = "support@game-support.example";

    /// <summary>
    /// Localization keys for the dialog texts and the problem-description prompt.
    /// </summary>
    private const string noEmailTitleKey = "BugReporter.Dialog.NoEmail.Title";
    private const string noEmailMessageKey = "BugReporer.Dialog.NoEmail.Message";
    private const string noEmailButtonPositiveKey = "BugReporer.Dialog.NoEmail.ButtonPositive";

    private const string askForBugReportTitleKey = "BugReporter.Dialog.AskForBugReport.Title";
    private const string askForBugReportMessageKey = "BugReporter.Dialog.AskForBugReport.Message";
    private const string askForBugReportButtonPositiveKey = "BugReporter.Dialog.AskForBugReport.ButtonPositive";
    private const string askForBugReportButtonNegativeKey = "BugReporter.Dialog.AskForBugReport.ButtonNegative";

    private const string problemDescribtion = "BugReporter.Dialog.ProblemDescribtion";
    
	void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// Only opens the confirmation dialog; the report itself is built after the user agrees.
	/// </summary>
	public void SendSavegameViaEmail()
	{
		AskUserToSendABugReport();
	}
	
	#region delegates 	

	/// <summary>
	/// The handler is static, so the callback does not depend on Instance.
	/// </summary>
	private static void SubscribeToDelegate()
	{
		EtceteraAndroidManager.alertButtonClickedEvent += AlertButtonClickedEvent;
	}

	private static void UnSubscribeFromDelegates()
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= AlertButtonClickedEvent;
	}

	private static void AlertButtonClickedEvent(string buttonText)
	{
		// The clicked button is recognized by comparing its label with the localized positive
		// label, so both lookups must return the same text.
		if (buttonText.Equals(Localization.Get(askForBugReportButtonPositiveKey)))
		{
			// Unsubscribing before collecting keeps later alerts, such as the no-email alert, from
			// reaching this handler.
			UnSubscribeFromDelegates();
			CollectBugreportData();
		}
		else
		{
			UnSubscribeFromDelegates();
		}
	}

	#endregion

	private void AskUserToSendABugReport()
	{
		// Subscribing before the alert is shown ensures the click is not missed.
		SubscribeToDelegate();

		EtceteraAndroid.showAlert(Localization.Get(askForBugReportTitleKey),
			Localization.Get(askForBugReportMessageKey),
			Localization.Get(askForBugReportButtonPositiveKey),
			Localization.Get(askForBugReportButtonNegativeKey));
	}

	private System.Collections.IEnumerator ShowAlert()
	{
		yield return new WaitForSeconds(0.5f);
	}

	private static void CollectBugreportData()
	{
		if (!IsEmailAvailable())
		{
			ShowNoEmailAccountSetAlert();
			return;
		}

		// Xml
		string xmlName = "Bugreport.xml";
		
		// storing at persistent data
		string writeFilePath = Application.persistentDataPath + "/";
		
		// xml
		XmlDocument doc = new XmlDocument();
		
		// Builds a document of the form BugReport containing Platform, Version and DeviceID
		// elements.
		XmlElement root = doc.CreateElement("BugReport");
		doc.AppendChild(root);
		
		XmlElement platform = doc.CreateElement("Platform");
		// Concatenating with a string turns the platform enum into its name.
		platform.InnerText = string.Empty + Application.platform;
		root.AppendChild(platform);
		
		XmlElement version = doc.CreateElement("Version");
		version.InnerText = LaunchController.Instance.BuildId;
		root.AppendChild(version);
		
		XmlElement deviceId = doc.CreateElement("DeviceID");
		deviceId.InnerText = Helpers.GetUniqueID();
		root.AppendChild(deviceId);
		
		// Writes to the same file name every time, replacing any earlier report.
		doc.Save(writeFilePath + xmlName);
		
		DebugController.Log("Bugreport created!");
		
		// Directory and file name are passed separately and joined again for the attachment path.
		ShowEmailComposerForBugReport(writeFilePath, xmlName);
	}

    private static bool IsEmailAvailable()
    {
        return true;
        
    }

	private static void ShowNoEmailAccountSetAlert()
	{
		EtceteraAndroid.showAlert(Localization.Get(noEmailTitleKey), Localization.Get(noEmailMessageKey), Localization.Get(noEmailButtonPositiveKey));
	}

	private static void ShowEmailComposerForBugReport(string attachmentFilePath, string attachmentFileName)
	{
		string data = GetDeviceInfos();
		
		EtceteraAndroid.showEmailComposer(SupportEmailAdress, GetPlatformEmailSubject(), data, false, attachmentFilePath + attachmentFileName);
	}

	/// <summary>
	/// Plain-text email body with sections for device, memory, graphics, app and options. It ends
	/// with the localized problem-description prompt, so the user types below it.
	/// </summary>
	private static string GetDeviceInfos()
	{
		string infosData = string.Empty;
		
		infosData += "Device Info\n";
		infosData += "- Model: " + SystemInfo.deviceModel + "\n\n";
		infosData += "Resolution: " + Screen.width + "x" + Screen.height + "\n";
		infosData += "- OS: " + SystemInfo.operatingSystem + "\n";
		infosData += "- CPU: " + SystemInfo.processorType + " | Count: " + SystemInfo.processorCount + "\n\n";
		
		infosData += "Memory\n";
		infosData += "- RAM: " + SystemInfo.systemMemorySize + "MB\n";
		infosData += "- VRAM: " + SystemInfo.graphicsMemorySize + " MB\n\n";
		
		infosData += "Graphic\n";
		infosData += "- Vendor: " + SystemInfo.graphicsDeviceVendor + "\n";
		infosData += "- Name: " + SystemInfo.graphicsDeviceName + "\n";
		infosData += "- Version: " + SystemInfo.graphicsDeviceVersion + "\n\n";
		
		infosData += "AppInfo\n";
		infosData += "- Checksum: " + Helpers.GetUniqueID() + "\n";
		
		// Only this line checks LaunchController for null; the following lines dereference
		// DeviceSettings.Instance and FacebookController.Instance directly.
		if (LaunchController.Instance != null)
		{
			infosData += "- AppVersion: " + LaunchController.Instance.BuildId + "\n\n";
		}
		
		infosData += "Game Options\n";
		// Reports whether the user has enabled location services.
		infosData += "- GPS: " + Input.location.isEnabledByUser + "\n";
		infosData += "- Quality: " + DeviceSettings.Instance.currentResolutionSettings + "\n";
		infosData += "- Facebook status: " + FacebookController.Instance.IsConnectedToFacebook + "\n\n";
		
		infosData += Localization.Get(problemDescribtion) + ": \n";
		
		return infosData;
	}
	
	private static string GetPlatformEmailSubject()
	{
		
		// Subject is a fixed title prefix, then "Android ", then the build id.
		string infosData = "Bugreport MyWeatherfrog - ";
		
		infosData += "Android ";
		
		infosData += LaunchController.Instance.BuildId;
		
		return infosData;
	}
}
