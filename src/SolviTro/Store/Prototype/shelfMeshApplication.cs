/*
 * Shows a skin from a Shelf on a mesh. Whenever selectedSkin, 1 to 3 in the Inspector, differs
 * from what is shown, it fetches that zero-based shelf entry and applies its mesh and material.
 */
using UnityEngine;
using SolviTro.Store.Structure;

namespace SolviTro.Store.Prototype
{
    public class shelfMeshApplication : MonoBehaviour
    {
        public MeshFilter mesh;
        public MeshRenderer mRenderer;
        public Shelf skinShelf;

        [Range(1, 3)]
        public int selectedSkin;
        private int currentSkin;
        
        // Use this for initialization
        void Start()
        {
            // 0 is outside the 1 to 3 range, so the first Update always applies a skin.
            currentSkin = 0;
        }

        // Update is called once per frame
        void Update()
        {
            if (currentSkin != selectedSkin)
            {
                SkinItem temp = null;
                try
                {
                    temp = (SkinItem)skinShelf.getItemAt(selectedSkin - 1); 
                }
                catch (System.InvalidCastException e)
                {
                    Debug.Log(e.ToString());
                }

                // A missing entry or a non-SkinItem leaves currentSkin unchanged, so the lookup is
                // retried next frame.
                if (temp == null) { return; }

                mesh.mesh = temp.mesh;
                mRenderer.material = temp.mat;
                currentSkin = selectedSkin;
            }
        }
    }
}
