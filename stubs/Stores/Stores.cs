// Stand-in for the store plugin's Stores namespace: the game imports it but uses nothing from it.
namespace Stores
{
    /// <summary>
    /// Holds nothing. An empty namespace is not written to the assembly, so this type is what lets
    /// the game's "using Stores;" find it.
    /// </summary>
    internal static class StoresNamespace
    {
    }
}
