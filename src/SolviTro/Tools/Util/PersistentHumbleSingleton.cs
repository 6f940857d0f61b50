using UnityEngine;

namespace SolviTro.Tools.Util
{
    /// <summary>
    /// This class will be persistent across scenes. Any object that inherits from this
    /// will only have one instance that will be maintained throughout scene transition.
    /// The main difference between this and the Persistent Singleton is that this won't
    /// actively destroy the other instances, just the rest of the gameObject they live on
    /// </summary>
    public class PersistentHumbleSingleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;
        public float InitializationTime;

        /// <summary>
        /// Makes sure only one instance of the manager can exist between scenes
        /// </summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject obj = new GameObject();
                        // Hidden from the hierarchy, never saved with a scene, and not unloaded on
                        // scene changes.
                        obj.hideFlags = HideFlags.HideAndDontSave;
                        _instance = obj.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            // The wake-up time ranks instances: a lower value means an older instance.
            InitializationTime = Time.time;
            DontDestroyOnLoad(this.gameObject);

            T[] objects = FindObjectsOfType<T>();
            foreach (T obj in objects)
            {
                if (obj != this)
                {
                    // Every other instance that woke earlier loses its whole gameObject, so the
                    // newest one survives. Each T found must carry this component on the same
                    // object.
                    if (obj.GetComponent<PersistentHumbleSingleton<T>>().InitializationTime < InitializationTime)
                    {
                        Destroy(obj.gameObject);
                    }
                }
            }

            // Only the first instance to register claims _instance; later ones leave it as it is.
            if (_instance == null)
            {
                _instance = this as T;
            }
        }
    }
}
