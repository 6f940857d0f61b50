/*
 * Holds settings-screen actions: suspending or waking the sound engine to turn audio off or on,
 * and setting the game manager's HUD debug flag.
 */
using UnityEngine;

namespace SolviTro.Environment
{
    public class SettingsScript : MonoBehaviour
    {
        public bool musicOn;

        void Start()
        {

        }

        public void MusicOff()
        {
            // Suspends the whole sound engine, so every sound stops, not only music.
            AkSoundEngine.Suspend();
        }

        public void MusicOn()
        {
            AkSoundEngine.WakeupFromSuspend();
        }

        public void HUDDebugOff()
        {
            GameManager.Instance.showHUDDebug = false;
        }
        public void HudDebugOn()
        {
            GameManager.Instance.showHUDDebug = true;
        }
    }
}
