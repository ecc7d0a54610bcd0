using System;

/// <summary>
/// The signed-in Facebook user's public profile as FacebookController keeps it.
/// </summary>
[Serializable]
public class FacebookUserInfo
{
	public string id;
	public string first_name;
	public string gender;
	public int age;
}
