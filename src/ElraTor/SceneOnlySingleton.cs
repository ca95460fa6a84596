using UnityEngine;

namespace ElraTor
{
    /// <summary>
    /// This singleton will only live in a scene. It falls to unity to destroy objects in Reload.
    /// Inherit from this base class to create a singleton.
    /// e.g. public class MyClassName : SceneOnlySingleton<MyClassName> {}
    /// </summary>
    public abstract class SceneOnlySingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// The lock only guards the lookup. Unity object calls still have to come from the main
        /// thread.
        /// </summary>
        static object _lock = new object();
        protected static T _instance = null;

        public static T Instance
        {
            get
            {
                if (SceneOnlySingleton<T>._instance == null)
                {
                    lock (_lock)
                    {
                        if (SceneOnlySingleton<T>._instance == null)
                        {
                            // The first object already in the scene is used before a new one is
                            // created.
                            SceneOnlySingleton<T>._instance = (T)FindObjectOfType(typeof(T));

                            if (SceneOnlySingleton<T>._instance == null)
                            {
                                // Need to create a new GameObject to attach the singleton to.
                                var singletonObject = new GameObject(typeof(T).ToString());

                                // Fresh GameObject for a type no scene object carries. It is not
                                // marked to survive scene loads.
                                if (singletonObject != null)
                                {
                                    SceneOnlySingleton<T>._instance = singletonObject.AddComponent<T>();
                                }
                            }
                        }
                    }
                }

                return SceneOnlySingleton<T>._instance;
            }
        }

        public static bool InstanceExists { get { return _instance != null; } }

        protected virtual void Awake()
        {
            // The first object to wake claims the slot. Later duplicates destroy their whole
            // GameObject, not only this component.
            if (!InstanceExists)
            {
                // No instance. Assign this to the singleton in that case.
                SceneOnlySingleton<T>._instance = GetComponent<T>();
            }
            else if (SceneOnlySingleton<T>._instance != this)
            {
                Debug.LogWarningFormat("An instance of {0} already exists ({1}). Destroying object.", typeof(T), gameObject);
                Destroy(gameObject);
            }
        }

        protected virtual void OnDestroy()
        {
            // Only the registered instance clears the slot, so a destroyed duplicate cannot wipe
            // it.
            if (SceneOnlySingleton<T>._instance == this)
            {
                SceneOnlySingleton<T>._instance = null;
            }
        }
    }
}
