/// <summary>
/// Request kinds TYPE_GIFT = 1 and TYPE_WISH = 2; 0 has no member.
/// </summary>
public enum GPGameRequestType
{
	TYPE_GIFT = 1,
	TYPE_WISH
}
