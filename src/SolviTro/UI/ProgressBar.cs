/*
 * Copies a stored fill amount into this object's Image each physics step. The Image is looked up
 * once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolviTro.UI
{
    public class ProgressBar : MonoBehaviour
    {
        private Image gasMeterContent;
        private float gasMeterAmount;

        // Use this for initialization
        void Start()
        {
            gasMeterContent = gameObject.GetComponent<Image>();
        }

        private void FixedUpdate()
        {
            // fillAmount is clamped by Unity to 0–1, so values outside that range show as empty or
            // full.
            gasMeterContent.fillAmount = gasMeterAmount;
        }
    }
}
