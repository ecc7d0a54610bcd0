/// <summary>
/// Stages from None = 0 through Dragon = 4 in declaration order.
/// </summary>
public enum Evolution
{
	None,
	Baby,
	Knirbs,
	Adult,
	Dragon
}
