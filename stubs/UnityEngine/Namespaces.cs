// Stand-in for the Unity engine (UnityEngine.Assertions, UnityEngine.iOS): the game's files import these
// namespaces but call nothing in them.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}

namespace UnityEngine.iOS
{
    public static class Device { }
}
