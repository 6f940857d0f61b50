using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolviTro.Tools.ObjectPoolSystem;
using SolviTro.Player;
using SolviTro.Environment.Pedestrians;

//Applied to Pedestrians that are sucked into bus
//Used mostly for aesthetics

namespace SolviTro.Tools.Effects
{
    public static class Vacuum
    {
        /// <summary>
        /// The coroutine runs on the bus, so it stops if the bus object is disabled or destroyed.
        /// </summary>
        public static void VacStart(GameObject pedestrian, Bus bus)
        {
            bus.StartCoroutine(VacuumObj(pedestrian, bus));
        }
        public static IEnumerator VacuumObj(GameObject pedestrian, Bus bus)
        {

            Rigidbody rb = pedestrian.GetComponent<Rigidbody>();
            // Physics must move the pedestrian while it is pulled; it is set back to kinematic
            // when the pull ends.
            rb.isKinematic = false;

            //Needed so that coroutine loop runs once
            bool vacStartSwitch = false;
            bool busToLeft = false;

            //Used to stop while loop inside coroutine
            bool vacuumed = true;

            while (vacuumed)
            {


                //if statement runs once at the start of vacuumObj being called
                if (!vacStartSwitch)
                {
                    vacStartSwitch = true;
                    //Check if bus is to left or right of pedestrian on x axis and store value in busToLeft
                    if (bus.transform.position.x < pedestrian.transform.position.x)
                    {
                        busToLeft = true;
                    }
                    else
                    {
                        busToLeft = false;
                    }
                }

                //Calculate target Z on bus
                float VacZTarget = bus.transform.position.z - 0.2f;

                //Calculate target X on bus
                float VacXTarget;
                // The side is fixed on the first step, so the target stays 0.075 inside the side
                // the pedestrian came from, even if the bus moves.
                if (busToLeft)
                {
                    VacXTarget = bus.transform.position.x + 0.075f;
                }
                else
                {
                    VacXTarget = bus.transform.position.x - 0.075f;
                }

                //Target position using calculated X and Z, using current bus Y position
                Vector3 VacTarget = new Vector3(VacXTarget, bus.transform.position.y, VacZTarget);


                Vector3 forceVec = VacTarget - pedestrian.transform.position;

                // The pull grows as the pedestrian gets closer. At 3 units away the gain is 100 /
                // 2 = 50. Inside 1 unit the divisor is negative, so the floor of 2 applies.
                float forceVecInverser = 100 / (forceVec.magnitude - 1);
                float inverserFloor = 2;
                if (forceVecInverser < inverserFloor)
                {
                    forceVecInverser = inverserFloor;
                }



                //disable curvedparallax
                //needed for Vac Effect to work
                pedestrian.GetComponent<CurvedParallax>().enabled = false;



                //moves rigidBody of pedestrian towards target position
                rb.AddForce(forceVec * forceVecInverser);


                //if within a certain distance, shut off vac effect
                //if past bus on x axis or too close, shut off vac effect

                if (forceVec.magnitude < 1 || forceVec.magnitude > 10
                || (busToLeft && pedestrian.transform.position.x < bus.transform.position.x
                || (!busToLeft && pedestrian.transform.position.x > bus.transform.position.x)))
                {

                    // The force for this step is already applied. Stop when closer than 1 unit,
                    // farther than 10, or once the pedestrian has crossed the bus on x.
                    pedestrian.GetComponent<AiPedestrian>().vacuumed = false;
                    vacuumed = false;
                    rb.velocity = new Vector3(0.0f, 0.0f, 0.0f);
                    rb.isKinematic = true;
                    // Physics is reset before the pedestrian goes back to its pool, so a reused
                    // pedestrian starts still and kinematic.
                    pedestrian.GetComponent<PoolableObj>().Destroy();



                    //reenable curvedParallax for other pedestrians to use
                    pedestrian.GetComponent<CurvedParallax>().enabled = true;

                }

                // Steps in time with physics, so AddForce is applied once per physics step.
                yield return new WaitForFixedUpdate();

            }

        }
    }
}
