/*
 * Creates one shared T the first time Instance is read. Init is an empty hook that subclasses may
 * override.
 */
using UnityEngine;


public abstract class SingletonBase<T> where T : new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }

    public virtual void Init()
    {
    }
}
