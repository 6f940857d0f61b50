using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	[RequireComponent(typeof(Camera))]
	[AddComponentMenu("")]
	public class ImageEffectBase : MonoBehaviour {
		
		/// <summary>
		/// Read only when the material is first created.
		/// </summary>
		public Shader shader;
		private Material m_Material;	

		protected virtual void Start()
		{
			// Disable if we don't support image effects
			if (!SystemInfo.supportsImageEffects)
			{
				enabled = false;
				return;
			}

			// Disable the image effect if the shader can't
			// run on the users graphics card
			if (!shader || !shader.isSupported)
				enabled = false;
		}

		protected Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material(shader);
					// Kept out of the scene and hierarchy, so it is not unloaded with the scene.
					// OnDisable destroys it instead.
					m_Material.hideFlags = HideFlags.HideAndDontSave;
				}
				return m_Material;
			}
		}
		
		protected virtual void OnDisable() {
			if(m_Material) {
				// The getter creates a new material on the next access after re-enabling.
				DestroyImmediate(m_Material);
			}
		}
		
	}
}
