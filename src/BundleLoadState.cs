/// <summary>
/// Bundle load states; Unload = 0 is what an unset field holds.
/// </summary>
[System.Serializable]
public enum BundleLoadState
{
	Unload,
	Load,
	Error
}
