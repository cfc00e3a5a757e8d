// The host's table: the Battle part.
using UnityEngine;

namespace BelviriaHost
{
    public static partial class Scenes
    {
        static void AddBattle()
        {
        }
    }
}
