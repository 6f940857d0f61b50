using UnityEngine;

namespace SolviTro.Store.Structure
{
    /// <summary>
    /// What the store screen needs to show one item.
    /// </summary>
    public struct DisplayInfo
    {
        public bool isValid;
        public bool isMesh;
        public Mesh mesh;
        public Material material;
        public bool bought;
        public int price;
    }
}
