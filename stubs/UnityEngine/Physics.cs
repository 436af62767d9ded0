// Placeholder: replaced by the physics stand-in.
namespace UnityEngine
{
    public static partial class Physics
    {
        internal static void Simulate(float dt) { }
        internal static void Reset() { }
    }
}
