// Stands in for MoreMountains and MoreMountains.MMInterface (UI helpers). Plain stand-in: src imports both
// namespaces but uses no type from them, so one placeholder type each only makes the `using` lines resolve.
namespace MoreMountains
{
    public static class MoreMountainsPlaceholder { }
}

namespace MoreMountains.MMInterface
{
    public static class MMInterfacePlaceholder { }
}
