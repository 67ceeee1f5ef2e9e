/*
 * A plain stand-in for the Unity engine, not the engine: the scripts name these namespaces and use
 * nothing in them.
 */
namespace UnityEngine.UI
{
    internal class Placeholder { }
}

namespace UnityEngine.SceneManagement
{
    internal class Placeholder { }
}
