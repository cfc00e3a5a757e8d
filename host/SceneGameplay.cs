// The host's table: the Gameplay part.
using UnityEngine;

namespace BelviriaHost
{
    public static partial class Scenes
    {
        static void AddGameplay()
        {
        }
    }
}
