// The events' parts of the prefabs (the local offer's product, the compensation panel's item tile): what the engine's prefab files hold beside what the other
// Prefabs*.cs build.
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        static partial void RegisterEvents()
        {
            // The freshman pack is the store product of the local offer at level 5 (IABItem.PromotionEvent, which
            // IABController.GetItemInfoForPromotion looks for).
            var iab = ((GameObject)Resources.Load("Prefabs/GameController")).GetComponent<IABController>();
            iab.DefaultIABItems.First(item => item.ProductID == "hifrog.special.freshman").PromotionEvent = GameEventType.Promo_Local_Freshman;
            // The compensation panel shows each item given back or taken in the level-up screen's item tile (LevelUpItem).
            var compensation = ((GameObject)Resources.Load("Prefabs/GUI/Panel_Compensation")).GetComponent<CompensationGui>();
            compensation.LevelUpItem = ((GameObject)Resources.Load("Prefabs/GUI/Panel_LevelUp")).GetComponent<LevelUpGui>().LevelUpItem;
        }
    }
}
