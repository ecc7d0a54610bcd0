// The prefabs that the game loads by name (Resources.Load and its asset bundles' GameObjects): the engine's
// player would read them from the project's scenes and prefab files; the host builds them here.
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        public static void RegisterAll()
        {
            RegisterGame();
            RegisterUi();
            RegisterCharacter();
            RegisterMiniGamesA();
            RegisterMiniGamesB();
            RegisterLoadedByName();
        }

        static partial void RegisterGame();
        static partial void RegisterUi();
        static partial void RegisterCharacter();
        static partial void RegisterMiniGamesA();
        static partial void RegisterMiniGamesB();
        static partial void RegisterLoadedByName();

        // A prefab: an asset the scene's lifecycle doesn't touch until LaunchController instantiates it.
        internal static GameObject Prefab(string name) { return Engine.CreatePrefab(name); }

        // A child object of a prefab (or of another child).
        internal static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
