using UnityEngine;

namespace SolviTro.Player
{
    public class Builder<T> : MonoBehaviour where T: Builder<T>
    {
        protected PlayerCon playercon;
    }

    public class PlayerBuilder : Builder<PlayerBuilder>, IBuilder<PlayerCon>
    {
        public PlayerCon _instance
        {
            get
            {
                if (PlayerCon.Instance == null)
                {
                    Debug.LogWarning("No Player Controller was Found!");
                    return null;
                }
                else
                    return PlayerCon.Instance;
            }
            set
            {
                if(PlayerCon.Instance != null)
                    Debug.LogWarning("There exist another PlayerCon");
                else
                    playercon = gameObject.AddComponent<PlayerCon>();
                // This runs even when no PlayerCon was added, in which case playercon is still
                // unassigned and the assignment throws.
                playercon.LaneChangeSpeed = .05f;
            }
        }

        private void Initialize()
        {

        }

        // Use this for initialization
        public void Awake()
        {
            // The value passed is ignored; assigning runs the setter, which adds a PlayerCon only
            // if none exists yet.
            _instance = null;
        }

        private void Start()
        {

        }

        private void FixedUpdate()
        {

        }
    }
}
