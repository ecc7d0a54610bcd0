// Mini games 1-4, which MiniGameController.PlayMinigame loads with Resources.Load, instantiates under itself and
// starts through their MiniGameManager, and the pieces their controllers load by name.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        static partial void RegisterMiniGamesA()
        {
            Resources.Register("Prefabs/MiniGames/MiniGame1_ClapHands", ClapHands());
            Resources.Register("Prefabs/MiniGames/ClapHands/ClapHands_BonusFly", ClapHandsBonusFly());
            Resources.Register("Prefabs/MiniGames/MiniGame2_CatchTheWorm", CatchTheWorm());
            Resources.Register("Prefabs/MiniGames/WhackAMole/Mole", Mole());
            Resources.Register("Prefabs/MiniGames/WhackAMole/WormGood", Worm<WormGood1AnimationController>("WormGood"));
            Resources.Register("Prefabs/MiniGames/WhackAMole/WormBad", Worm<WormBad1AnimationController>("WormBad"));
            Resources.Register("Prefabs/MiniGames/WhackAMole/WhackAMole_Fly", WhackAMoleFly());
            Resources.Register("Prefabs/MiniGames/WhackAMole/Hedgehog_WhackAMole_Pref", Hedgehog());
            Resources.Register("Prefabs/MiniGames/MiniGame3_CatchTheFly", CatchTheFly());
            Resources.Register("Prefabs/MiniGames/MiniGame4_Memory", Memory());
            Resources.Register("Prefabs/MiniGames/MiniGameMemoryCard", MemoryCard());
        }

        // ClapHands (MiniGame.ClapHands): PlayMinigame reads its MiniGameManager, MG3_Manager; a clap plays one of
        // AudioClipClaps, a caught bonus fly instantiates CatchFlyFx and adds TimeBonusFx to the point counter.
        static GameObject ClapHands()
        {
            var go = Prefab("MiniGame1_ClapHands");
            var manager = go.AddComponent<MG3_Manager>();
            manager.AudioClipClaps = new List<string> { "Clap" };
            manager.CatchFlyFx = Prefab("CatchFlyFx");
            manager.TimeBonusFx = Prefab("TimeBonusFx");
            return go;
        }

        // The bonus fly MG3_Manager sends across; ClapHands_BonusFly.Update raycasts its collider against touches.
        static GameObject ClapHandsBonusFly()
        {
            var go = Prefab("ClapHands_BonusFly");
            go.AddComponent<BoxCollider>();
            go.AddComponent<ClapHands_BonusFly>();
            return go;
        }

        // Catch the worm (MiniGame.Worm): MG2_Controller; PlaceStartMoles puts a mole on each of PossibleMolePositions
        // (its Update reads the first three), the sound lists are indexed at random, the effects instantiated on hits.
        static GameObject CatchTheWorm()
        {
            var go = Prefab("MiniGame2_CatchTheWorm");
            var controller = go.AddComponent<MG2_Controller>();
            controller.PossibleMolePositions = new List<Transform>();
            for (int i = 0; i < 6; i++)
            {
                var position = Child(go, "MolePosition" + i).transform;
                position.localPosition = new Vector3(-1.5f + (i % 3) * 1.5f, 0f, -5f - (i / 3) * 1.2f);
                controller.PossibleMolePositions.Add(position);
            }
            controller.AudioClipsHitGoods = new List<string> { "HitGood" };
            controller.AudioClipHitBads = new List<string> { "HitBad" };
            controller.AudioClipMissGoods = new List<string> { "MissGood" };
            controller.AudioClipWormShows = new List<string> { "WormShow" };
            controller.AudioClipWormGone = new List<string> { "WormGone" };
            controller.AudioClipDeaths = new List<string> { "Death" };
            controller.AudioClipMoleShows = new List<string> { "MoleShow" };
            controller.FxExplosion = Prefab("FxExplosion");
            controller.FxFailExplosion = Prefab("FxFailExplosion");
            controller.FxHitGoodWormExplosion = Prefab("FxHitGoodWormExplosion");
            controller.FxHitBad = Prefab("FxHitBad");
            controller.CatchFlyFx = Prefab("CatchFlyFx");
            controller.TimeBonusFx = Prefab("TimeBonusFx");
            return go;
        }

        // A hole: MG2_Controller.AddMole reads its MG2_Hole; the tap hits its collider.
        static GameObject Mole()
        {
            var go = Prefab("Mole");
            go.AddComponent<BoxCollider>();
            go.AddComponent<MG2_Hole>();
            Child(go, "Hole"); // MG2_Controller.AddMole turns the first child to a random angle
            return go;
        }

        // A worm in a hole: its animation controller's Awake takes the Animator; the tap hits its collider.
        static GameObject Worm<T>(string name) where T : MonoBehaviour
        {
            var go = Prefab(name);
            go.AddComponent<BoxCollider>();
            go.AddComponent<Animator>();
            go.AddComponent<T>();
            // MG2_Controller switches the worm's body and its second mesh on and off by index.
            Child(go, "Body").AddComponent<SkinnedMeshRenderer>();
            Child(go, "Body2").AddComponent<SkinnedMeshRenderer>();
            return go;
        }

        // The hedgehog that MG2_Controller.AddHedgehog puts into a hole: the tap hits its collider (a miss).
        static GameObject Hedgehog()
        {
            var go = Prefab("Hedgehog_WhackAMole_Pref");
            go.AddComponent<BoxCollider>();
            return go;
        }

        // The bonus fly of the worm game: MG2_Controller reads its WhackAMoleFly.Flying; it raycasts its collider.
        static GameObject WhackAMoleFly()
        {
            var go = Prefab("WhackAMole_Fly");
            go.AddComponent<BoxCollider>();
            go.AddComponent<WhackAMoleFly>();
            return go;
        }

        // Catch the fly on the skateboard (MiniGame.SkateboardJump): MG5_Manager; StartGame and Update move and turn
        // Skateboard (its "Wheel" children spin), InitFlyObject instantiates the fly prefabs and reads their MG5_Fly.
        static GameObject CatchTheFly()
        {
            var go = Prefab("MiniGame3_CatchTheFly");
            var manager = go.AddComponent<MG5_Manager>();
            manager.Skateboard = Child(go, "Skateboard");
            Child(manager.Skateboard, "WheelFront");
            Child(manager.Skateboard, "WheelBack");
            manager.Fly = SkateFly("Fly");
            manager.FlyWithCoin = SkateFly("FlyWithCoin");
            manager.FlyWithCoinBag = SkateFly("FlyWithCoinBag");
            manager.FlyForSpecialMode = SkateFly("FlyForSpecialMode");
            manager.FlyBig = SkateFly("FlyBig");
            manager.FlyBad = SkateFly("FlyBad");
            manager.FxJump = Prefab("FxJump");
            manager.AudiClipSkateboardJump = new List<string> { "SkateboardJump" };
            manager.AudiClipSkateboardLand = new List<string> { "SkateboardLand" };
            manager.AudiClipFrogLand = new List<string> { "FrogLand" };
            return go;
        }

        // A fly of the skateboard game: MG5_Fly (its Animator is switched on and off, the frog's tongue hits its collider).
        static GameObject SkateFly(string name)
        {
            var go = Prefab(name);
            // A fly-sized trigger on a kinematic rigidbody: MG5_Fly moves it and counts its OnTriggerEnter with the frog's "Body".
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(0.3f, 0.3f, 0.3f);
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<Animator>();
            go.AddComponent<WaspAnimationController>();    // MG5_Fly.SetFlyParameters: every fly not named "...Good..."
            var fly = go.AddComponent<MG5_Fly>();
            fly.FxHitMiss = Prefab("FxHitMiss");
            fly.FxSpecialHit = Prefab("FxSpecialHit");
            return go;
        }

        // Memory (MiniGame.Memory): MiniGameMemoryController; InitCards picks the card faces from ItemAtlas's sprites
        // (the coin, x-ray and time specials by name).
        static GameObject Memory()
        {
            var go = Prefab("MiniGame4_Memory");
            var controller = go.AddComponent<MiniGameMemoryController>();
            controller.TimeBonusFx = Prefab("TimeBonusFx");
            var atlas = Child(go, "ItemAtlas").AddComponent<UIAtlas>();
            foreach (string sprite in new[] { "memory_coin", "future_glasses", "memory_time" })
                atlas.spriteList.Add(new UISpriteData { name = sprite });
            for (int i = 1; i <= 24; i++) atlas.spriteList.Add(new UISpriteData { name = "item_" + i });
            controller.ItemAtlas = atlas;
            return go;
        }

        // A memory card (tag "MemoryCard", found by InitCards): SetSizeOfAllComponents sizes the sprites of its
        // Background, CardForeground, QuestionMark and sprite, and its BoxCollider; the bonus faces are switched.
        static GameObject MemoryCard()
        {
            var go = Prefab("MiniGameMemoryCard");
            go.tag = "MemoryCard";
            go.AddComponent<BoxCollider>();
            var card = go.AddComponent<MiniGameMemoryCard>();
            card.Card = Child(go, "Card");
            card.Background = Child(card.Card, "Background");
            card.Background.AddComponent<UISprite>();
            card.BackgroundPad = Child(card.Card, "BackgroundPad").AddComponent<UISprite>();
            card.CardForeground = Child(card.Card, "CardForeground");
            card.CardForeground.AddComponent<UISprite>();
            card.CardPad = Child(card.Card, "CardPad").AddComponent<UISprite>();
            card.QuestionMark = Child(card.Card, "QuestionMark");
            card.QuestionMark.AddComponent<UISprite>();
            card.sprite = Child(card.Card, "Sprite").AddComponent<UISprite>();
            card.CardBonusTime = Child(card.Card, "CardBonusTime");
            card.BonusTimeForeground = Child(card.CardBonusTime, "Foreground").AddComponent<UISprite>();
            card.BonusTimePad = Child(card.CardBonusTime, "Pad").AddComponent<UISprite>();
            card.BonusTimeSprite = Child(card.CardBonusTime, "Sprite").AddComponent<UISprite>();
            card.CardBonusCoin = Child(card.Card, "CardBonusCoin");
            card.BonusCoinForeground = Child(card.CardBonusCoin, "Foreground").AddComponent<UISprite>();
            card.BonusCoinPad = Child(card.CardBonusCoin, "Pad").AddComponent<UISprite>();
            card.BonusCoinSprite = Child(card.CardBonusCoin, "Sprite").AddComponent<UISprite>();
            card.CardBonusXRay = Child(card.Card, "CardBonusXRay");
            card.BonusXRayForeground = Child(card.CardBonusXRay, "Foreground").AddComponent<UISprite>();
            card.BonusXRayPad = Child(card.CardBonusXRay, "Pad").AddComponent<UISprite>();
            card.BonusXRaySprite = Child(card.CardBonusXRay, "Sprite").AddComponent<UISprite>();
            return go;
        }
    }
}
