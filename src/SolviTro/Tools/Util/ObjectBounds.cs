using UnityEngine;

namespace SolviTro.Tools.Util
{
    /// <summary>
    /// An object that knows the world bounds of its colliders, its children's included.
    /// </summary>
    public class ObjectBounds : MonoBehaviour
    {
        public Vector3 Size { get; set; }

        public Bounds GetBounds()
        {
            Collider[] colliders = GetComponentsInChildren<Collider>();
            if (colliders.Length == 0)
            {
                return new Bounds(transform.position, Vector3.zero);
            }
            Bounds bounds = colliders[0].bounds;
            for (int i = 1; i < colliders.Length; i++)
            {
                bounds.Encapsulate(colliders[i].bounds);
            }
            return bounds;
        }
    }
}
