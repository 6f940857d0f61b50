using UnityEngine;

namespace SolviTro.Tools.Util
{
    public static class MathHelper
    {
        /// <summary>
        /// Rolls a die: 1 to sides.
        /// </summary>
        public static int Dice(int sides)
        {
            return Random.Range(1, sides + 1);
        }

        /// <summary>
        /// Each axis drawn between min and max.
        /// </summary>
        public static Vector3 Random3dVec(Vector3 min, Vector3 max)
        {
            return new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
        }
    }
}
