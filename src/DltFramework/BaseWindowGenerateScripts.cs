using UnityEngine;

namespace DltFramework
{
    /// <summary>
    /// 窗口的绑定代码生成器：在编辑器中生成 InitView 的绑定，运行时不做任何事
    /// </summary>
    public class BaseWindowGenerateScripts : MonoBehaviour
    {
    }
}
