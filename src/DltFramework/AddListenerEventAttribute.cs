using System;

namespace DltFramework
{
    /// <summary>
    /// 标记可由其他部分按名字调用的方法，启动时由 ListenerFrameComponent 注册
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class AddListenerEventAttribute : Attribute
    {
    }
}
