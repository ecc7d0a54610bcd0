// More of the economy's prefabs: the need upgrades' scenery in the environment bundle, which NeedUpgradeController puts into
// the stage's upgrade slot ("<need prefab><done upgrades - 1, two digits>_Pref") once an upgrade is bought (the item info
// bar's Button_Upgrade on an item that an upgrade unlocks) or given.
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        static partial void RegisterEconomyMore()
        {
            foreach (string scenery in new[] { "Food_Table_Upgrade_00_Pref", "Food_Table_Upgrade_01_Pref", "Hygiene_Shower_Upgrade_00_Pref", "Fun_Robot_Upgrade_00_Pref" })
                Resources.Register(scenery, Prefab(scenery));
        }
    }
}
