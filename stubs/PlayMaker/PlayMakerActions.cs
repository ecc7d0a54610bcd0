// Stand-in for the PlayMaker visual scripting kit's actions namespace, written for this project's scripts (BrickToyController only imports it and calls nothing from it).
namespace HutongGames.PlayMaker.Actions
{
    internal static class NamespaceHolder { }
}
