// The Sandbox scene: the prototype and test scripts that no shipping scene holds, set up as their
// fields and lookups need.
using UnityEngine;

namespace BusGame.Host
{
    public static class Sandbox
    {
        public static void Build(GameAssets a)
        {
        }
    }
}
