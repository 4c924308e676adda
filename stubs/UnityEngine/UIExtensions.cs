// Stand-in for the Unity engine: the UnityEngine.UI.Extensions namespace, which LeftText imports and uses nothing from.
namespace UnityEngine.UI.Extensions
{
    internal static class NamespaceHolder
    {
    }
}
