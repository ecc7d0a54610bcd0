/// <summary>
/// Style target, Head = 0 or Body = 1.
/// </summary>
[System.Serializable]
public enum CustomizationStyleElement
{
	Head,
	Body
}
