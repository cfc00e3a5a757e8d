// Stands in for Vectrosity (line drawing). Plain stand-in: src imports the namespace but uses no type from it,
// so this single placeholder type only makes `using Vectrosity;` resolve.
namespace Vectrosity
{
    public static class VectrosityPlaceholder { }
}
