using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Random = UnityEngine.Random;

// Small shared helpers: maths, time stamps and time strings, localisation placeholders, dice,
// layers and hit tests, and a few device queries.
public static class Helpers
{
	private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	#region Maths

	// Maps x linearly from [x0, x1] onto [y0, y1]. Without clamp the line goes on past both ends;
	// with clamp the result stays between y0 and y1. For example 5 in 0..10 onto 0..100 gives 50.
	public static float FXLinear(float x, float x0, float x1, float y0, float y1, bool clamp = false)
	{
		if (x1 == x0)
		{
			return y1;
		}
		float t = (x - x0) / (x1 - x0);
		if (clamp)
		{
			t = Mathf.Clamp01(t);
		}
		return y0 + (y1 - y0) * t;
	}

	public static float VectorDistance(Vector3 a, Vector3 b)
	{
		return Vector3.Distance(a, b);
	}

	// Distance in the x/y plane; z is ignored.
	public static float Distance2D(Vector3 a, Vector3 b)
	{
		return Vector2.Distance(new Vector2(a.x, a.y), new Vector2(b.x, b.y));
	}

	// Distance of point from the straight line through lineStart and lineEnd (not only the segment
	// between them). If both ends are the same point it is the distance to that point.
	public static double LineToPointDistance2D(Vector2 lineStart, Vector2 lineEnd, Vector2 point)
	{
		double dx = lineEnd.x - lineStart.x;
		double dy = lineEnd.y - lineStart.y;
		double length = Math.Sqrt(dx * dx + dy * dy);
		if (length == 0)
		{
			return Vector2.Distance(lineStart, point);
		}
		return Math.Abs(dx * (lineStart.y - point.y) - dy * (lineStart.x - point.x)) / length;
	}

	// Rounds to the nearest multiple of 5, e.g. 152 gives 150 and 153 gives 155.
	public static int RoundToNext5(int value)
	{
		return (int)Math.Round(value / 5.0, MidpointRounding.AwayFromZero) * 5;
	}

	// Rounds an angle to the nearest multiple of 90 degrees, e.g. 100 gives 90 and 170 gives 180.
	public static float RoundAngleToNextQuarter(float angle)
	{
		return Mathf.Round(angle / 90f) * 90f;
	}

	// True for min < value < max (ends excluded). Note the order: max first, then min.
	public static bool Between(float max, float min, float value)
	{
		return value > min && value < max;
	}

	// True for min <= value <= max (ends included). Note the order: max first, then min.
	public static bool BetweenClosed(float max, float min, float value)
	{
		return value >= min && value <= max;
	}

	public static Vector3 MoveDirectionToVector3(Enums.Direction direction)
	{
		switch (direction)
		{
			case Enums.Direction.Forward: return Vector3.forward;
			case Enums.Direction.Back: return Vector3.back;
			case Enums.Direction.Left: return Vector3.left;
			case Enums.Direction.Right: return Vector3.right;
			case Enums.Direction.Up: return Vector3.up;
			case Enums.Direction.Down: return Vector3.down;
			default: return Vector3.zero;
		}
	}

	// The normalized time (0..1) of each frame: (frame - startFrame) / frameRate / animationLength.
	// An empty array when the length or the frame rate is not positive.
	public static float[] CalcNormaizedTimeFromAnimationFrames(int[] frames, float animationLength, int frameRate, int startFrame)
	{
		if (frames == null || animationLength <= 0f || frameRate <= 0)
		{
			return new float[0];
		}
		float[] result = new float[frames.Length];
		for (int i = 0; i < frames.Length; i++)
		{
			result[i] = (frames[i] - startFrame) / (float)frameRate / animationLength;
		}
		return result;
	}

	#endregion

	#region Random

	// A two-faced die that shows true with the given chance, a fraction from 0 to 1: 0.25 is true
	// about one roll in four, 0 never, 1 always.
	public static bool RollTwoFaceDiceWithChance(float chance)
	{
		return Random.Range(0f, 1f) < chance;
	}

	// Any value of the enum, each with the same chance.
	public static T GetRandomEnum<T>()
	{
		Array values = Enum.GetValues(typeof(T));
		return (T)values.GetValue(Random.Range(0, values.Length));
	}

	// Shuffles the list in place (Fisher-Yates).
	public static void Shuffle<T>(IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	#endregion

	#region Time

	// Whole seconds since 1970-01-01 00:00 UTC. A local or unspecified time is taken as local time
	// and converted to UTC first, so DateTime.Now gives the current Unix time.
	public static int UnixTimestampFromDateTime(DateTime dateTime)
	{
		return (int)Math.Floor((dateTime.ToUniversalTime() - UnixEpoch).TotalSeconds);
	}

	// The local time of a Unix time stamp (seconds since 1970 UTC), so that it compares directly
	// with DateTime.Now; it round-trips with UnixTimestampFromDateTime to the second.
	public static DateTime TimeFromUnixTimestamp(int timestamp)
	{
		return UnixEpoch.AddSeconds(timestamp).ToLocalTime();
	}

	// Without seconds: "5 m" or "1 h 5 m" (minutes rounded down). With seconds: "45 s", "5 m 3 s"
	// or "1 h 5 m 3 s". Negative values count as 0.
	public static string GetTimeStringFromSeconds(int seconds, bool withSeconds = false)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		int h = seconds / 3600;
		int m = seconds % 3600 / 60;
		int s = seconds % 60;
		if (!withSeconds)
		{
			return h > 0 ? h + " h " + m + " m" : m + " m";
		}
		if (h > 0)
		{
			return h + " h " + m + " m " + s + " s";
		}
		return m > 0 ? m + " m " + s + " s" : s + " s";
	}

	// Same form as GetTimeStringFromSeconds without seconds: 90 gives "1 h 30 m", 30 gives "30 m".
	public static string GetTimeStringFromMinutes(int minutes)
	{
		return GetTimeStringFromSeconds(minutes * 60);
	}

	// "hh:mm:ss" with the hours counted on past 24, e.g. 3725 gives "01:02:05". Fractions are cut
	// off and negative values count as 0.
	public static string GetTimespanStringFromSeconds(double seconds)
	{
		int total = seconds > 0 ? (int)seconds : 0;
		return string.Format("{0:00}:{1:00}:{2:00}", total / 3600, total % 3600 / 60, total % 60);
	}

	// "mm:ss" under an hour (e.g. 899 gives "14:59"), else "h:mm:ss" (3725 gives "1:02:05").
	// Fractions are cut off and negative values count as 0.
	public static string GetShortTimeSpanStringFromSeconds(double seconds)
	{
		int total = seconds > 0 ? (int)seconds : 0;
		int h = total / 3600;
		if (h > 0)
		{
			return string.Format("{0}:{1:00}:{2:00}", h, total % 3600 / 60, total % 60);
		}
		return string.Format("{0:00}:{1:00}", total / 60, total % 60);
	}

	#endregion

	#region Strings

	// Puts value in place of "<TargetID>". A text that is a key of the localisation table is
	// looked up first.
	public static string LocalizedStringWithID(string text, string value)
	{
		if (Localization.Exists(text))
		{
			text = Localization.Get(text);
		}
		return text.Replace("<TargetID>", value);
	}

	// Puts value in place of "<TargetValue>". A text that is a key of the localisation table
	// is looked up first.
	public static string LocalizedStringWithValue(string text, int value)
	{
		if (Localization.Exists(text))
		{
			text = Localization.Get(text);
		}
		return text.Replace("<TargetValue>", value.ToString());
	}

	// Two decimals always, e.g. 0.99 gives "0.99" and 4 gives "4.00"; the decimal separator follows
	// the current culture.
	public static string PriceToString(float price)
	{
		return string.Format("{0:0.00}", price);
	}

	// The coins of one mini game round as a band of ten for analytics: 0 to 9 gives "0-9", 25
	// gives "20-29", and 100 or more gives "100+".
	public static string GetMinigamesCoinGainInterval(int coins)
	{
		if (coins >= 100)
		{
			return "100+";
		}
		int low = Math.Max(coins, 0) / 10 * 10;
		return low + "-" + (low + 9);
	}

	// SHA-512 of the UTF-8 text as 128 lowercase hex digits.
	public static string CreateSha512Hash(string text)
	{
		using (SHA512 sha = SHA512.Create())
		{
			byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
			StringBuilder sb = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
			{
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}

	#endregion

	#region Game objects

	// Destroys every child of the slot (at the end of the frame); the slot itself stays.
	public static void ClearSlot(GameObject slot)
	{
		foreach (Transform child in slot.transform)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	// Parents child under parent, keeping its world position.
	public static void SetParent(GameObject child, GameObject parent)
	{
		child.transform.parent = parent.transform;
	}

	// Puts the object and everything below it on the named layer.
	public static void ChangeLayerInHirarchie(ref GameObject go, string layerName)
	{
		SetLayer(go.transform, LayerMask.NameToLayer(layerName));
	}

	private static void SetLayer(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		foreach (Transform child in t)
		{
			SetLayer(child, layer);
		}
	}

	// A raycast mask that masks out every layer except the given one: only that layer is hit.
	public static int MaskEverythingExceptTheLayer(string layerName)
	{
		return MaskEverythingExceptTheLayer(LayerMask.NameToLayer(layerName));
	}

	public static int MaskEverythingExceptTheLayer(int layer)
	{
		return 1 << layer;
	}

	// Sets one axis of the local euler angles and keeps the other two.
	public static void SetLocalEulerAngleAxis(ref Transform t, Enums.Axis axis, float angle)
	{
		Vector3 euler = t.localEulerAngles;
		switch (axis)
		{
			case Enums.Axis.X: euler.x = angle; break;
			case Enums.Axis.Y: euler.y = angle; break;
			case Enums.Axis.Z: euler.z = angle; break;
		}
		t.localEulerAngles = euler;
	}

	// True in the frame a tap (a touch that began, or the left mouse button going down) lands on
	// this collider first, seen from the main camera.
	public static bool IsObjectHit(Collider collider, string name)
	{
		if (collider == null || Camera.main == null)
		{
			return false;
		}
		List<Vector3> taps = new List<Vector3>();
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began)
			{
				taps.Add(touch.position);
			}
		}
		if (Input.touchCount == 0 && Input.GetMouseButtonDown(0))
		{
			taps.Add(Input.mousePosition);
		}
		foreach (Vector3 tap in taps)
		{
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(tap), out hit) && hit.collider == collider)
			{
				DebugController.Log("Object hit: " + name);
				return true;
			}
		}
		return false;
	}

	// The screen point (pixels of the screen, z the distance) of a world point seen by the main
	// camera, also when that camera draws into a smaller render texture.
	public static Vector3 WorldToScreenPointRenderTexture(Vector3 worldPoint)
	{
		Vector3 viewport = Camera.main.WorldToViewportPoint(worldPoint);
		return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
	}

	#endregion

	#region Device

	public static string GetUniqueID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	// The Facebook user id while connected to Facebook, else the device id.
	public static string GetOnlineID()
	{
		if (FacebookController.Instance != null && FacebookController.Instance.IsConnectedToFacebook
			&& FacebookController.Instance.FacebookUserInfo != null)
		{
			return FacebookController.Instance.FacebookUserInfo.id;
		}
		return GetUniqueID();
	}

	// A tablet has a screen of 4:3 to 16:10 (long side at most 1.7 times the short side); phones
	// are longer.
	public static bool IsTablet()
	{
		float longSide = Mathf.Max(Screen.width, Screen.height);
		float shortSide = Mathf.Min(Screen.width, Screen.height);
		return shortSide > 0 && longSide / shortSide < 1.7f;
	}

	// The Google advertising id of the device on Android, else an empty string.
	public static string GetAdvertisingIDAndroid()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return string.Empty;
		}
		try
		{
			AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject info = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient").CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", activity);
			return info.Call<string>("getId") ?? string.Empty;
		}
		catch (Exception)
		{
			return string.Empty;
		}
	}

	// Whether an app with this package name is installed (Android only).
	public static bool CheckPackageAppIsPresent(string packageName)
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return false;
		}
		try
		{
			AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
			activity.Call<AndroidJavaObject>("getPackageManager").Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	public static void ShowNativeSpinner()
	{
		EtceteraAndroid.showProgressDialog(string.Empty, string.Empty);
	}

	public static void HideNativeSpinner()
	{
		EtceteraAndroid.hideProgressDialog();
	}

	#endregion
}
