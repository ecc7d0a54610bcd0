/*
 * Holds three atlases assigned in the Inspector and returns them by enum through a static instance
 * set in Awake; an enum value without a case logs a warning and yields null.
 */
using UnityEngine;

public class UiAtlasSource : MonoBehaviour
{
	public static UiAtlasSource Instance;
	
	public enum UiAtlasType
	{
		GameUi,
		Item,
        Pos
	}
	
	public UIAtlas GameUiAtlas, ItemAtlas, PosAtlas;
	
	private void Awake()
	{
		UiAtlasSource.Instance = this;
	}
	
	public UIAtlas GetUiAtlas(UiAtlasType atlasType)
	{
		switch(atlasType)
		{
			case UiAtlasType.GameUi:
				return GameUiAtlas;
				
			case UiAtlasType.Item:
				return ItemAtlas;

            case UiAtlasType.Pos:
                return PosAtlas;

			default:
				DebugController.LogWarning("UiAtlasType '" + atlasType + "' not defined!");
				return null;
		}
	}
}
