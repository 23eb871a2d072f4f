/*
 * Looks up, by name, the objects registered in entityList, and reads, shows or hides them. Awake
 * publishes the instance that the GetEntity and DisplayEntity helpers of SceneComponent and
 * BaseWindow reach through Instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DltFramework
{
    /// <summary>
    /// 实体管理：场景中标记为实体的物体，按名字查找
    /// </summary>
    public class EntityFrameComponent : MonoBehaviour
    {
        public static EntityFrameComponent Instance;

        //标记为实体的物体，在检视面板中设置
        public List<GameObject> entityList = new List<GameObject>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Gives the component of type T on the named entity. The entity itself may be inactive.
        /// </summary>
        public T GetEntity<T>(string entityName) where T : Component
        {
            return GetEntityObject(entityName).GetComponent<T>();
        }

        public void DisplayEntity(bool isShow, string entityName)
        {
            GetEntityObject(entityName).SetActive(isShow);
        }

        public bool GetEntityState(string entityName)
        {
            return GetEntityObject(entityName).activeSelf;
        }

        private GameObject GetEntityObject(string entityName)
        {
            // Gives the first registered object with this name, or null when none matches. The
            // three public methods all go through here, so each name they are given must be in the
            // list.
            return entityList.Find(entity => entity.name == entityName);
        }
    }
}
