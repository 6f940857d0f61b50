/*
 * Parallax component that enables a car's CarAI and removes itself once the car's z reaches flatZ.
 */
using UnityEngine;

namespace SolviTro.Enviroment.Cars {
    public class AiParallax : CurvedParallax
    {
        public Transform parallaxPoint;
        private float removeParallaxPoint;
            
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if(transform.position.z <= flatZ)
            {
                CarAI AiScript = GetComponent<CarAI>();
                AiScript.enabled = true;
                // Only this component is destroyed; the car keeps running under CarAI.
                Destroy(this);
            }
        }

    }
}
