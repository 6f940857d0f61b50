using UnityEngine;

namespace SolviTro.Tools.Util
{
    /// <summary>
    /// This class will be persistent across scenes. Any object that inherits from this
    /// will only have one instance that will be maintained throughout scene transition
    /// </summary>
    public class PersistentSingleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;

        /// <summary>
        /// -readonly-
        /// Makes sure only one instance of the manager can exist between scenes
        /// </summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // An instance already in a loaded scene is found before a new object is
                    // created, so early access still returns the scene's copy.
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject obj = new GameObject();
                        _instance = obj.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            // Instance may already hold this one, when it was read before this Awake.
            if (_instance == null || _instance == this)
            {
                _instance = this as T;
                // Only the registered instance is kept across scene loads.
                DontDestroyOnLoad(transform.gameObject);
            }
            else
            {
                // Later copies destroy their entire gameObject, including any other components on
                // it.
                if (this != _instance)
                {
                    Destroy(this.gameObject);
                }
            }
        }
    }
}
