// Stand-in helper (no Unity counterpart): resets the static state of the components and services stand-ins for an empty world.
namespace UnityEngine
{
    internal static class StandInState
    {
        internal static void Reset()
        {
            Physics2D.Reset();
            UnityEngine.iOS.ReplayKit.Reset();
            UnityEngine.Advertisements.Advertisement.Reset();
        }
    }
}
