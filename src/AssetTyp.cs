/// <summary>
/// Asset categories numbered from Unkown = 0, the default value, through Balancing = 9.
/// </summary>
[System.Serializable]
public enum AssetTyp
{
	Unkown,
	Environment,
	Sound,
	Item,
	Weather,
	Character,
	Gui,
	Minigames,
	Controller,
	Balancing
}
