using UnityEngine;

namespace Selnetix.UnityEngine
{
    /// <summary>
    /// Instance is the live component of type T, looked up in the scene while none is cached.
    /// </summary>
    public class SingletonMonoBehavior<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance_;

        public static T Instance
        {
            get
            {
                if (instance_ == null)
                {
                    instance_ = FindObjectOfType<T>();
                }
                return instance_;
            }
        }
    }
}
