/*
 * Lets components and windows call each other's marked methods by a "type.method" name instead of
 * by reference. RegisterListener fills the table once at start. SendEvent looks a name up and
 * invokes the method on its instance. The generated wrapper classes hold the names, so callers
 * write typed calls.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DltFramework
{
    /// <summary>
    /// 事件中心：按“组件名.方法名”保存场景中每个 [AddListenerEvent] 方法，
    /// 生成的包装类（ListenerFrameComponentGenerate）经由 SendEvent 调用它们
    /// </summary>
    public partial class ListenerFrameComponent : MonoBehaviour
    {
        public static ListenerFrameComponent Instance;

        private readonly Dictionary<string, (MonoBehaviour component, MethodInfo method)> _events = new Dictionary<string, (MonoBehaviour, MethodInfo)>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// 注册场景中所有 SceneComponent 与窗口的事件，私有方法也包括在内
        /// </summary>
        public void RegisterListener()
        {
            // Only SceneComponent and BaseWindow subclasses are searched, inactive ones too, so a
            // marked method on any other behaviour is never registered.
            List<MonoBehaviour> components = new List<MonoBehaviour>(DataFrameComponent.Hierarchy_GetAllObjectsInScene<SceneComponent>());
            components.AddRange(DataFrameComponent.Hierarchy_GetAllObjectsInScene<BaseWindow>());
            foreach (MonoBehaviour component in components)
            {
                foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (method.IsDefined(typeof(AddListenerEventAttribute)))
                    {
                        // The key is the runtime type name plus the method name, such as
                        // "Intercom.ShowTimeOrScore". A second object of the same type, or an
                        // overload with the same name, overwrites the earlier entry, so one name
                        // reaches one method.
                        _events[component.GetType().Name + "." + method.Name] = (component, method);
                    }
                }
            }
        }

        /// <summary>
        /// 调用事件并返回它的返回值
        /// </summary>
        public object SendEvent(string componentName, string eventName, params object[] args)
        {
            (MonoBehaviour component, MethodInfo method) = _events[componentName + "." + eventName];
            // An unregistered name has already failed at the dictionary lookup with
            // KeyNotFoundException. The args must match the method's parameters in count and type.
            try
            {
                return method.Invoke(component, args);
            }
            catch (TargetInvocationException exception)
            {
                // Rethrows the method's own exception with its original stack trace, so the caller
                // sees that exception rather than the reflection wrapper.
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
        }
    }
}
