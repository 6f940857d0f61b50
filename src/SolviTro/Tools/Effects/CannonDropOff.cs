/*
 * Spawns a passenger prefab beside a bus and drives it by velocity toward a stop, then backward
 * along z, while the bus's dropOffVacSwitch stays set. CannonFire starts the DropOff coroutine on
 * the bus, so the coroutine lives as long as that bus component runs it. DropOff picks a prefab by
 * PassengerType and attaches a particle system to it. Each frame it steers the passenger until its
 * z falls to -10 or below, then destroys it and clears the flag.
 */
using SolviTro.Environment;
using SolviTro.Environment.Pedestrians;
using SolviTro.Player;
using System.Collections;
using UnityEngine;

namespace SolviTro.Tools.Effects
{
    public static class CannonDropOff 
    {
        #region Public Methods

        /// <summary>
        /// This method calls the coroutine that activates cannonBursts
        /// </summary>
        public static void CannonFire(Bus bus, PassengerType passengerType, Transform stop)
        {   
            // Unity stops this coroutine if the bus is disabled or destroyed, which would leave
            // dropOffVacSwitch set.
            bus.StartCoroutine(DropOff(bus, passengerType, stop));
        }

        /// <summary>
        /// All cannonbursts will be fired sideways during drop off
        /// </summary>
        public static IEnumerator DropOff(Bus bus, PassengerType passengerType, Transform stop)
        {
            // Work begins only at the end of the frame in which CannonFire was called.
            yield return new WaitForEndOfFrame();
            bus.dropOffVacSwitch = true;
            float cannonZOffset = 3.0f;
            float cannonXOffset = 0.5f;
            float cannonYOffset = 0.5f;
            // The sideways offset is mirrored so the passenger appears on the stop's side of the
            // bus.
            if (stop.position.x < bus.transform.position.x)
            {
                cannonXOffset *= -1f;
            }

            GameObject passenger = null;
            // Example: bus at (4, 0, 0) with a stop at x = 1 gives a spawn point of (3.5, 0.5, 3).
            Vector3 dropOffPos = new Vector3(bus.transform.position.x + cannonXOffset , bus.transform.position.y + cannonYOffset,
               bus.transform.position.z + cannonZOffset);
            Quaternion dropOffRot = Quaternion.identity;
            string path;
            // Each case only changes the Resources path; a failed load or instantiate is logged
            // and leaves passenger null.
            switch (passengerType)
            {
                case PassengerType.Purple:
                    path = "prefabs/Gameplay/Passenger/Passenger1";
                            
                    try
                    {
                        passenger = Object.Instantiate(Resources.Load(path), dropOffPos, dropOffRot) as GameObject;
                    }
                    catch (System.Exception e)
                    {
                        Debug.Log(e);
                    }

                    break;
                case PassengerType.Yellow:
                    path = "prefabs/Gameplay/Passenger/Passenger2";
                    
                    try
                    {
                        passenger = Object.Instantiate(Resources.Load(path), dropOffPos, dropOffRot) as GameObject;
                    }
                    catch (System.Exception e)
                    {
                        Debug.Log(e);
                    }

                    break;
                case PassengerType.Green:
                    path = "prefabs/Gameplay/Passenger/Passenger3";
                            
                    try
                    {
                        passenger = Object.Instantiate(Resources.Load(path), dropOffPos, dropOffRot) as GameObject;
                    }
                    catch (System.Exception e)
                    {
                        Debug.Log(e);
                    }

                    break;
                case PassengerType.Orange:
                    path = "prefabs/Gameplay/Passenger/Passenger4";
                            
                    try
                    {
                        passenger = Object.Instantiate(Resources.Load(path), dropOffPos, dropOffRot) as GameObject;
                    }
                    catch (System.Exception e)
                    {
                        Debug.Log(e);
                    }

                    break;

            }

            path = "prefabs/Gameplay/Passenger/PassengerParticleSystem";

          
            GameObject particleSystem = Object.Instantiate(Resources.Load(path), passenger.transform.position,
                passenger.transform.rotation) as GameObject;
            
            // Parenting makes the effect follow the passenger and be destroyed along with it.
            particleSystem.transform.parent = passenger.transform;

            bool stopToLeft = passenger.transform.position.x > stop.position.x;
            // Computed once from the spawn point, so the heading stays fixed even as the passenger
            // moves.
            Vector3 fireVector = stop.position - passenger.transform.position;
            if (passenger != null)
            {
                
                Rigidbody rb = passenger.GetComponent<Rigidbody>();
                rb.isKinematic = false;
                while (passenger.transform.position.z > -10)
                {                   
                    yield return new WaitForEndOfFrame();
                    // Because < binds before ==, this asks whether the passenger is still on the
                    // same side of the stop as when it spawned.
                    if(stopToLeft == stop.position.x < passenger.transform.position.x)
                    {
                        // Until the passenger crosses the stop's x, it moves toward the stop at 10
                        // units per second.
                        rb.velocity = fireVector.normalized * 10;
                    }
                    else
                    {
                        // After crossing, it moves at one unit per second along negative z until
                        // the loop ends at z of -10 or below.
                        rb.velocity = Vector3.back;
                    }
                }
                                     
            }
            //immediately destroy
            Object.Destroy(passenger.gameObject);
            // Cleared only after the passenger is gone, so the flag covers the whole drop-off.
            bus.dropOffVacSwitch = false;
        }

        #endregion
    }
}
