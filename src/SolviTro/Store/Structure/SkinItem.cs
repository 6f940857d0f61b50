/*
 * A store item asset that adds the mesh and material applied when this skin is shown.
 */
using UnityEngine;

namespace SolviTro.Store.Structure
{
    [CreateAssetMenu(menuName = "Store/Mesh")]
    public class SkinItem : Item
    {
        public Mesh mesh;
        public Material mat;
    }
}
