using UnityEngine;
using SolviTro.Store.Structure;

namespace SolviTro.Store.Prototype
{
    /// <summary>
    /// Applies the assigned skin's mesh and material whenever the skin reference changes.
    /// </summary>
    public class storeMeshApplication : MonoBehaviour
    {
        public MeshFilter mesh;
        public MeshRenderer mRenderer;

        public SkinItem skin;

        SkinItem currentSkin;

        // Use this for initialization
        void Start()
        {
            // Starting at null forces the first assigned skin to be applied on the first frame.
            currentSkin = null;
        }

        // Update is called once per frame
        void Update()
        {
            // A skin set back to null leaves the last one applied.
            if (skin != currentSkin && skin != null)
            {
                mesh.mesh = skin.mesh;
                mRenderer.material = skin.mat;
                currentSkin = skin;
            }
        }
    }
}
