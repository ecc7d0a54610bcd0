/// <summary>
/// Connection states 0 to 3, with STATE_UNCONFIGURED as the default value.
/// </summary>
public enum GPConnectionState
{
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}
