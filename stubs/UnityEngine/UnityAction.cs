// Stand-in for UnityEngine.Events.UnityAction<T0>: the one-argument callback delegate that CloudOnce's sign-in event uses.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
}
