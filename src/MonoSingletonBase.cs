/*
 * Generic component singleton: Instance returns the cached T, otherwise the first active T in the
 * scene, otherwise a new GameObject with a freshly added T.
 */
using UnityEngine;

public abstract class MonoSingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary>
    /// Subclasses must implement Init, but this base class never calls it.
    /// </summary>
    public abstract void  Init();

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();

                if (instance == null)
                {
                    instance = new GameObject() { name = "(Singleton)" +typeof(T).ToString() }.AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
