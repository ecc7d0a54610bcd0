// Stand-in for the SimpleJSON library's namespace, written for this project's scripts (CheatButtons only imports it and calls nothing from it).
namespace SimpleJSON
{
    internal static class NamespaceHolder { }
}
