using UnityEngine;

namespace SolviTro.UI
{
    /// <summary>
    /// Fades every CanvasRenderer under this object in or out over totalTime seconds of real time.
    /// It can switch toActivate on when a fade in starts or off when a fade out ends.
    /// </summary>
    public class fadeIn : MonoBehaviour
    {

        [SerializeField]
        private bool scriptActive;

        [SerializeField]
        private GameObject toActivate;

        [HideInInspector]
        public bool startFading;
        private bool isFading;
        private float startTime;

        [Header("Fade Variables")]
        [Tooltip("should have an image in there somewhere")]
        [SerializeField]
        private CanvasRenderer[] fadeObjects = {};
        [SerializeField]
        private float totalTime = 5;
        [SerializeField]
        private bool isFadeIn = true;

        private void Awake()
        {
            // Inactive children are included, the inspector list is replaced, and everything
            // starts hidden.
            GetCanvasRendererInChildren();
            SetAlpha(0);
        }

        // Start is called before the first frame update
        void Start()
        {
            SetAlpha(0);
            // With scriptActive set in the inspector, the fade begins without a call.
            if (scriptActive)
            {
                StartFade(totalTime, isFadeIn, toActivate);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (scriptActive)
            {
                Fade(fadeObjects, isFadeIn, totalTime, toActivate);
            }
        }

        public void Fade
            (CanvasRenderer[] element, bool isIn, float totalTime, GameObject toActivate = null)
        {
            // if this is the first time starting the transition
            if (startFading)
            {
                 // realtimeSinceStartup ignores Time.timeScale, so fades still run when time is
                 // paused.
                 startTime = Time.realtimeSinceStartup;

                // render the object transparent
                for (int i = 0; i < element.Length; i++) {
                    element[i].SetAlpha(isFadeIn? 0 : 1);
                }
                
                //activate the toActivate only when the fade is positive
                if (toActivate != null && isIn)
                { 
                    toActivate.SetActive(true); 
                }
                // setup fade variables
                startFading = false;
                isFading = true;
            }

            // is for fading, use cosine to make a slow start and end
            if(isFading)
            {
                // A totalTime of 0 goes straight to the final alpha without dividing.
                if(Time.realtimeSinceStartup < startTime + totalTime)
                {
                    float percentComplete = 
                        (Time.realtimeSinceStartup - startTime) / totalTime;
                    
                    // cap it off. 
                    if (percentComplete > 1) { percentComplete = 1; }

                    // For a fade in this is 0.5 - 0.5·cos(π·p): 0 at p = 0, 0.5 at 0.5, 1 at 1. A
                    // fade out is its mirror.
                    float alpha = 
                        (isIn ? -1.0f : 1.0f) * 0.5f * Mathf.Cos(Mathf.PI * percentComplete) + 0.5f;
                    
                    for (int i = 0; i < element.Length; i++)
                    {
                        element[i].SetAlpha(alpha);
                    }
                } else {
                    //render true/invisible depending on the inOut
                    for (int i = 0; i < element.Length; i++)
                    {
                        element[i].SetAlpha(isFadeIn ? 1.0f: 0);
                    }
                        

                    // stop fading and activate the previously unActivated
                    isFading = false;
                    // Deactivation waits until the fade out has finished.
                    if (toActivate != null && !isIn)
                        toActivate.SetActive(false); //if inOut is false, deactivate.
                }
            }
        }

        // starts the fading in/out.
        // The values in the parenthesis are optional parameters, which you can either
        // leave alone, or set to specific values/objects. Just implement whatever you 
        // need to.
        public void StartFade(float? totalTime = null, bool? isFadeIn = null, GameObject toActivate = null)
        {
            // Start the animation
            scriptActive = true;
            // Makes the next Fade call reset the start time and starting alpha.
            startFading = true;

            // Nullable parameters tell "not given" apart from 0 or false, so an omitted value
            // keeps the field.
            if (totalTime != null) { this.totalTime = (float)totalTime; }
            if (isFadeIn != null) { this.isFadeIn = (bool)isFadeIn; }
            // A null argument keeps the current target, so this call cannot clear it.
            if (toActivate != null) { this.toActivate = toActivate; }

            // set the alpha of all the renderers to zero
            SetAlpha(0);
        }

        public void SetAlpha(float a)
        {
            for(int i = 0; i < fadeObjects.Length; i++)
            {
                fadeObjects[i].SetAlpha(a);
            }
        }

        void GetCanvasRendererInChildren()
        {
            // Includes this object's own renderer.
            fadeObjects = gameObject.GetComponentsInChildren<CanvasRenderer>(true);
        }

    }
}
