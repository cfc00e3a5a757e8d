// The host's table: the Map part.
using UnityEngine;

namespace BelviriaHost
{
    public static partial class Scenes
    {
        static void AddMap()
        {
        }
    }
}
