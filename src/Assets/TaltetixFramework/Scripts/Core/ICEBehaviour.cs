using UnityEngine;
using System.Collections.Generic;
[ExecuteInEditMode]
/// <summary>
/// 所有的组件都从MonoBehaviour继承不如从IceBehaviour继承.
/// </summary>
public class IceBehaviour : MonoBehaviour
{
    //delegate
    public delegate void Task();

    /// <summary>
    /// 替换基类MonoBehaviour的Invoke,采用委托调用任务
    /// </summary>
    /// <param name="task">调用的方法名</param>
    /// <param name="time">时间控制</param>
    public void Invoke(Task task, float time)
    {   //任务执行的委托包装-包括带参数和不带参数;这种调用要求被调用方法为public或者protected        
        Invoke(task.Method.Name, time);
    }   
    /// <summary>
    /// StatefulComponent 继承接口,参考DefaultStatefulComponent
    /// </summary>
    /// In Unity(C#), Interfaces can NOT be displayed in Inspector(Editor),
    /// in order to be displayed, interfaces must be Wrapped by MonoBehaviour

    public I GetInterfaceComponent<I>() where I : class
    {
        return GetComponent(typeof(I)) as I;
    }

    /// <summary>
    /// return all of interface components list.
    /// </summary>
    public static List<I> FindObjectsOfInterface<I>() where I : class
    {
        MonoBehaviour[] monoBehaviours = FindObjectsOfType(typeof(MonoBehaviour)) as MonoBehaviour[];
        List<I> list = new List<I>();
        foreach (MonoBehaviour behaviour in monoBehaviours)
        {
            I component = behaviour.GetComponent(typeof(I)) as I;
            if (component != null)
            {
                list.Add(component);
            }
        }
        return list;
    }
}
