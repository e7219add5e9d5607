// Stand-in for Unity IAP: the game only imports the namespace, so it holds one empty type.
namespace UnityEngine.Purchasing
{
    internal static class PurchasingNamespace
    {
    }
}
