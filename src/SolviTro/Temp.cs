/*
 * Button targets that switch scenes by build index: LoadGameScene opens scene 1 and LoadGreyScale
 * opens scene 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolviTro
{
    public class Temp : MonoBehaviour
    {
        public void LoadGameScene()
        {
            SceneManager.LoadScene(1);
        }

        public void LoadGreyScale()
        {
            SceneManager.LoadScene(2);
        }
    }
}
