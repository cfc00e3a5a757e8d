// Stands in for Assets.Ixrara.GameCreator.Core. Plain stand-in: src imports the namespace but uses no type from
// it, so this single placeholder type only makes the `using` line resolve.
namespace Assets.Ixrara.GameCreator.Core
{
    public static class IxraraPlaceholder { }
}
