using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SolviTro.UI
{
    /// <summary>
    /// Drives the fill amount of the Image on this object from a gas value.
    /// </summary>
    public class GasMeter : MonoBehaviour
    {
        //reference to the fill image
        Image gasMeterContent;

        float maxGas;
        float gasMeterAmount = 1;

        // Use this for initialization
        void Start()
        {
            gasMeterContent = this.gameObject.GetComponent<Image>();
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                // Space animates the meter from its current amount down to 0.5 over one second.
                StartCoroutine(ReduceGasOverTime(1, 0.5f));
            }
        }

        /// <summary>
        /// Linear move from the current amount to gasAmount. Going from 1 to 0.5 over 1 second
        /// shows 0.75 at the half-second mark.
        /// </summary>
        IEnumerator ReduceGasOverTime(float inTime, float gasAmount)           //reducing the amount of gas over time
        {
            float startTime = Time.time;

            float startGasAmount = gasMeterAmount;


            while (Time.time < startTime + inTime)
            {
                //percentageComplete
                float timeSinceStarted = Time.time - startTime;
                float percentageComplete = timeSinceStarted / inTime;

                //set new gasAmount
                gasMeterAmount = Mathf.Lerp(startGasAmount, gasAmount, percentageComplete);

                //set the fillAmount
                gasMeterContent.fillAmount = gasMeterAmount;

                yield return null;

            }
            // The last frame ends short of the target, so it is set here.
            gasMeterAmount = gasAmount;
            gasMeterContent.fillAmount = gasMeterAmount;
        }

        /// <summary>
        /// Changes only the stored value. The Image is updated only while ReduceGasOverTime runs.
        /// </summary>
        void AddGas(float gas)           //adding gas to amount
        {
            gasMeterAmount += gas;
        }

        void ResetGasMeter()         //reseting amount to max
        {
            gasMeterAmount = maxGas;
        }
    }
}
