// Stand-in for the game engine's editor assemblies (UnityEditor, UnityEditorInternal): FrogSetup and
// FrogColliderInitializer import them and call nothing from them, so each namespace holds one empty class.
namespace UnityEditor
{
    public static class EditorApplication { }
}

namespace UnityEditorInternal
{
    public static class InternalEditorUtility { }
}
