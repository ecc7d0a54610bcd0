/// <summary>
/// Names a scenery item and the environment slot it fills.
/// </summary>
public class ScenaryItem
{
    public string ScenaryItemName;
    public EnvironmentCustomizationSlotType EnvironmentCustomizationSlotType;
}
