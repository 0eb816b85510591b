using System.Collections.Generic;
using System;
using System.Reflection;

/// <summary>
/// One listener: the method, its target (null for static methods) and the argument count it was
/// registered with.
/// </summary>
public struct Events
{
    public MethodInfo info;
    public object Target;
    public int ParamCount;
    /// <summary>
    /// Invoked through reflection, so objList must match the method's parameters in count and type.
    /// Exceptions thrown by the handler arrive wrapped in TargetInvocationException.
    /// </summary>
    public void Trigger(params object[] objList)
    {
        this.info.Invoke(Target, objList);
    }


}

/// <summary>
/// Static event bus keyed by string. Listeners are matched by key and argument count only, and
/// argument types are checked only when a listener is invoked.
/// </summary>
public class EventManager
{
    static Dictionary<string, List<Events>> FuncDict = new Dictionary<string, List<Events>>();

    /// <summary>
    /// 添加监听事件
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <param name="key"></param>
    /// <param name="func"></param>
    public static void Add<T1>(string key, Action<T1> func)
    {
        Add(key, func.Target, func.Method, 1);
    }

    /// <summary>
    /// 添加监听事件
    /// </summary>
    /// <param name="key"></param>
    /// <param name="func"></param>
    public static void Add(string key, Action func)
    {
        Add(key, func.Target, func.Method, 0);
    }

    /// <summary>
    /// 添加监听事件
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <param name="key"></param>
    /// <param name="func"></param>
    public static void Add<T1, T2>(string key, Action<T1, T2> func)
    {
        Add(key, func.Target, func.Method, 2);
    }

    /// <summary>
    /// 添加监听事件
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    /// <param name="key"></param>
    /// <param name="func"></param>
    public static void Add<T1, T2, T3>(string key, Action<T1, T2, T3> func)
    {
        Add(key, func.Target, func.Method, 3);
    }

    /// <summary>
    /// 添加监听事件
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    /// <typeparam name="T4"></typeparam>
    /// <param name="key"></param>
    /// <param name="func"></param>
    public static void Add<T1, T2, T3, T4>(string key, Action<T1, T2, T3, T4> func)
    {
        Add(key, func.Target, func.Method, 4);
    }



    /// <summary>
    /// Keys are created on first add, and a key's list is kept even after it empties. Adding the
    /// same delegate twice stores two entries, and it then fires twice.
    /// </summary>
    static void Add(string key, object target, MethodInfo method, int paramNum)
    {
        List<Events> eventList = null;
        if (!FuncDict.TryGetValue(key, out eventList))
        {
            eventList = new List<Events>();
            FuncDict[key] = eventList;
        }

        Events listener;
        listener.info = method;
        listener.Target = target;
        listener.ParamCount = paramNum;

        FuncDict[key].Add(listener);
    }



    /// <summary>
    /// 移除监听事件
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <param name="key"></param>
    /// <param name="func"></param>
    public static void Remove<T1>(string key, Action<T1> func)
    {
        Remove(key, func.Target, func.Method, 1);
    }

    /// <summary>
    /// 移除监听事件
    /// </summary>
    /// <param name="key"></param>
    /// <param name="func"></param>
    public static void Remove(string key, Action func)
    {
        Remove(key, func.Target, func.Method, 0);
    }

    /// <summary>
    /// 移除本地事件
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <param name="key"></param>
    /// <param name="func"></param>
    public static void Remove<T1, T2>(string key, Action<T1, T2> func)
    {
        Remove(key, func.Target, func.Method, 2);
    }
    /// <summary>
    /// 移除监听事件
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    /// <param name="key"></param>
    /// <param name="func"></param>
    public static void Remove<T1, T2, T3>(string key, Action<T1, T2, T3> func)
    {
        Remove(key, func.Target, func.Method, 3);
    }

    /// <summary>
    /// 移除监听事件
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    /// <typeparam name="T4"></typeparam>
    /// <param name="key"></param>
    /// <param name="func"></param>
    public static void Remove<T1, T2, T3, T4>(string key, Action<T1, T2, T3, T4> func)
    {
        Remove(key, func.Target, func.Method, 4);
    }
    /// <summary>
    /// Removes every entry with the same target, method and count. An unknown key does nothing. A
    /// fresh lambda that captures locals has a new closure target, so it will not match one added
    /// earlier.
    /// </summary>
    static void Remove(string key, object target, MethodInfo method, int paramNum)
    {
        List<Events> eventList = null;
        var removeList = new List<Events>();
        if (FuncDict.TryGetValue(key, out eventList))
        {
            foreach (var item in eventList)
            {
                if (item.Target == target && item.info == method && paramNum == item.ParamCount)
                {
                    removeList.Add(item);
                }
            }

            // Matches are collected first because removing from a List inside its own foreach
            // throws InvalidOperationException.
            if (removeList.Count > 0)
            {
                foreach (var event1 in removeList)
                {
                    eventList.Remove(event1);
                }

                //没释放空间
                removeList.Clear();
            }
        }
    }

    /// <summary>
    /// 触发无参事件
    /// </summary>
    /// <param name="key"></param>
    public static void Trigger(string key)
    {
        // The empty array selects only zero-argument listeners.
        Trigger(key, new object[] { });
    }

    /// <summary>
    /// 触发1参事件
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <param name="key"></param>
    /// <param name="t1"></param>
    public static void Trigger<T1>(string key, T1 t1)
    {
        object[] objList = { t1 };
        Trigger(key, objList);
    }

    /// <summary>
    /// 触发2参事件
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <param name="key"></param>
    /// <param name="t1"></param>
    /// <param name="t2"></param>
    public static void Trigger<T1, T2>(string key, T1 t1, T2 t2)
    {
        object[] objList = { t1, t2 };
        Trigger(key, objList);
    }

    /// <summary>
    /// 触发3参事件
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    /// <param name="key"></param>
    /// <param name="t1"></param>
    /// <param name="t2"></param>
    /// <param name="t3"></param>
    public static void Trigger<T1, T2, T3>(string key, T1 t1, T2 t2, T3 t3)
    {
        object[] objList = { t1, t2, t3 };
        Trigger(key, objList);
    }

    /// <summary>
    /// 触发4参事件
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    /// <typeparam name="T4"></typeparam>
    /// <param name="key"></param>
    /// <param name="t1"></param>
    /// <param name="t2"></param>
    /// <param name="t3"></param>
    /// <param name="t4"></param>
    public static void Trigger<T1, T2, T3, T4>(string key, T1 t1, T2 t2, T3 t3, T4 t4)
    {
        object[] objList = { t1, t2, t3, t4 };
        Trigger(key, objList);
    }

    /// <summary>
    /// 事件执行
    /// </summary>
    /// <param name="key"></param>
    /// <param name="objlist"></param>
    static void Trigger(string key, params object[] objlist)
    {
        // Dispatch is by argument count: Trigger<int>(key, 5) reaches only one-argument listeners
        // on that key. A copy of the list is iterated, so a handler may add or remove a listener
        // on the same key.
        List<Events> eventList = null;
        if (FuncDict.TryGetValue(key, out eventList))
        {
            int paramNum = objlist.Length;
            foreach (var item in eventList.ToArray())
            {
                if (item.ParamCount == paramNum)
                {
                    item.Trigger(objlist);
                }
            }
        }
    }

}
