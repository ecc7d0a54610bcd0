// The prefabs that the game loads by name (Resources.Load and its asset bundles' GameObjects): the engine's
// player would read them from the project's scenes and prefab files; the host builds them here.
using System.Reflection;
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
            RegisterAnimators();
            RegisterWorld();
            RegisterEconomy();
            RegisterMiniGamesC();
            RegisterSocial();
            RegisterEvents();
            RegisterEconomyMore();
        }

        static partial void RegisterGame();
        static partial void RegisterUi();
        static partial void RegisterCharacter();
        static partial void RegisterMiniGamesA();
        static partial void RegisterMiniGamesB();
        static partial void RegisterLoadedByName();
        static partial void RegisterAnimators();
        static partial void RegisterWorld();
        static partial void RegisterEconomy();
        static partial void RegisterMiniGamesC();
        static partial void RegisterSocial();
        static partial void RegisterEvents();
        static partial void RegisterEconomyMore();

        // A prefab: an asset the scene's lifecycle doesn't touch until LaunchController instantiates it.
        internal static GameObject Prefab(string name) { return Engine.CreatePrefab(name); }

        // The buttons of a panel's script: each public Action* method without parameters was bound in the engine's prefab
        // to the onClick of a button, here a child "Button_<rest of the name>" with its collider.
        internal static void BindActions(MonoBehaviour script)
        {
            foreach (MethodInfo method in script.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (!method.Name.StartsWith("Action") || method.GetParameters().Length > 0) continue;
                string name = "Button_" + method.Name.Substring("Action".Length);
                if (script.transform.Find(name) != null) continue;
                var button = Child(script.gameObject, name);
                button.AddComponent<BoxCollider>();
                button.AddComponent<UIButton>().onClick.Add(new EventDelegate(script, method.Name));
            }
        }

        // A child object of a prefab (or of another child).
        internal static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
