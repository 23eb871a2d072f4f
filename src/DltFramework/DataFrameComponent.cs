using UnityEngine;

namespace DltFramework
{
    /// <summary>
    /// 数据查询
    /// </summary>
    public static class DataFrameComponent
    {
        /// <summary>
        /// 场景中所有的 T，包括未激活的物体上的
        /// </summary>
        public static T[] Hierarchy_GetAllObjectsInScene<T>() where T : Component
        {
            return Object.FindObjectsOfType<T>(true);
        }
    }
}
