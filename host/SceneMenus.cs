// The host's table: the Menus part.
using UnityEngine;

namespace BelviriaHost
{
    public static partial class Scenes
    {
        static void AddMenus()
        {
        }
    }
}
