/*
 * Maps fixed sound-event and state names to AkSoundEngine IDs through static properties grouped
 * into States and Triggers. Each getter calls AkSoundEngine.GetIDFromString on every access rather
 * than caching, so the ID is recomputed each time it is read.
 */
using UnityEngine;

namespace SolviTro.AudioConstants
{
    /// <summary>
    /// IDs of the names used for music and menu states.
    /// </summary>
    public class States
    {
        public static uint Music {
            get {
                return AkSoundEngine.GetIDFromString("Music");
            }
        }
        public static uint MainMenu {
            get {
                return AkSoundEngine.GetIDFromString("Main_Menu");
            }
        }
        public static uint Background {
            get {
                return AkSoundEngine.GetIDFromString("background");
            }
        }
    }

    /// <summary>
    /// IDs of gameplay sound triggers; a property name does not always match the string it
    /// resolves.
    /// </summary>
    public class Triggers
    {
        public static uint Cannon
        {
            get {
                return AkSoundEngine.GetIDFromString("Cannon");
            }
        }
        public static uint VacuumStart {
            get {
                return AkSoundEngine.GetIDFromString("Vacuum_Start");
            }
        }
        public static uint VacuumStop {
            get {
                return AkSoundEngine.GetIDFromString("Vacuum_Stop");
            }
        }
        public static uint BusStop {
            get {
                // BusStop resolves the "Bus_SlowingDown" name, not a name containing "Stop".
                return AkSoundEngine.GetIDFromString("Bus_SlowingDown");
            }
        }
        public static uint BusStart {
            get {
                return AkSoundEngine.GetIDFromString("Bus_Rev");
            }
        }
        public static uint BadDropoff {
            get {
                return AkSoundEngine.GetIDFromString("Unhappy");
            }
        }
    }


}
