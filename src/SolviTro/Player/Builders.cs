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
                {
                    Debug.LogWarning("There exist another PlayerCon");
                    playercon = PlayerCon.Instance;
                }
                else
                    playercon = gameObject.AddComponent<PlayerCon>();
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
            // if none exists yet, and sets the lane change speed of the one in use.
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
