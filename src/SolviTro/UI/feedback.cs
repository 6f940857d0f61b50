using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolviTro.UI
{
    public class feedback : MonoBehaviour
    {
        [SerializeField]
        GameObject target;                      //gameObject we are effecting                       ex: newspaper, filling in fill box, etc

        SpriteRenderer sRend;

        [SerializeField]
        Material inMaterial;

        [Tooltip("from 0 to 1")]
        public float startingOpacity = 1;

        [Tooltip("from 0 to 1")]                //opacity we wish to end at
        public float finalOpacity;

        [SerializeField]
        float totalTime = 5;

        public float inDistance = 1;            //how high it goes up

        float offset = 1.5f;

        // Use this for initialization
        void Start()
        {
            sRend = this.gameObject.GetComponent<SpriteRenderer>();

            setColor();
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                // Each Space press starts another coroutine. Overlapping runs all write the same
                // renderer's colour and position.
                StartCoroutine(fadeUp(target, startingOpacity, finalOpacity, totalTime, inDistance));
            }
        }

        void setColor()
        {
            sRend.color = inMaterial.color;
        }

        /// <summary>
        /// Fades the target's SpriteRenderer from iOpacity to fOpacity while raising it by distance
        /// world units over inTime seconds.
        /// </summary>
        IEnumerator fadeUp(GameObject element, float iOpacity, float fOpacity, float inTime, float distance)           //fading image while moving it up
        {
            float startTime = Time.time;

            SpriteRenderer im = element.GetComponent<SpriteRenderer>();

            //start and end height vector
            Vector3 startHeight = element.transform.position;
            Vector3 newPos = new Vector3(element.transform.position.x,
                                                element.transform.position.y + distance,
                                                element.transform.position.z);
            // With inTime of zero or less the loop never runs, so the division below never sees
            // zero.
            while (Time.time < startTime + inTime)
            {
                float timeSinceStarted = Time.time - startTime;
                float percentageComplete = timeSinceStarted / inTime;

                // Smoothstep easing: t*t*(3-2t) starts and ends slowly. For example, t=0.25
                // becomes 0.15625 and t=0.5 stays 0.5.
                percentageComplete = percentageComplete * percentageComplete * (3f - 2f * percentageComplete);

                // Only alpha is animated; RGB is taken from inMaterial on every frame.
                im.color = new Color(inMaterial.color.r, inMaterial.color.g, inMaterial.color.b, Mathf.Lerp(iOpacity, fOpacity, percentageComplete));

                im.transform.position = Vector3.Lerp(startHeight, newPos, percentageComplete);

                yield return null;
            }
            // The last frame ends short of the target, so it is set here.
            im.color = new Color(inMaterial.color.r, inMaterial.color.g, inMaterial.color.b, fOpacity);
            im.transform.position = newPos;
        }
    }
}
