/*
 * Gives lazy access to a single T component. The getter returns a T already in the scene, or
 * creates a GameObject carrying one. Awake keeps the first instance alive across scene loads and
 * destroys duplicates.
 */
using UnityEngine;

namespace Base
{
    public abstract class BaseSingleton<T> : BaseMonoBehaviour
        where T : BaseMonoBehaviour
    {
        protected static T _instance;

        protected BaseSingleton()
        {
        }

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();

                    if (_instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        _instance = go.AddComponent<T>();
                    }
                }

                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null || _instance == this)
            {
                _instance = this as T;
                DontDestroyOnLoad(this.gameObject);
            }
            else
            {
                // Destroys the duplicate's whole GameObject, including any other components on it.
                Destroy(this.gameObject);
            }
        }
    }
}
