// Stands in for UnityEngine.Purchasing (Unity IAP). Plain stand-in: src imports the namespace but names no type
// from it (billing goes through the AndroidNative stand-in), so this single placeholder type only makes the
// `using` line resolve.
namespace UnityEngine.Purchasing
{
    public static class PurchasingPlaceholder { }
}
