/*
 * Base class for the UI windows, which name each other by type rather than by reference. BindUi
 * fills a window's fields from child paths while it binds. ShowView and HideView look the target
 * window up among all windows in the scene, inactive ones included, and switch it with
 * ShowThisView or HideThisView. Scene entities are reached by name through EntityFrameComponent.
 */
using System;
using UnityEngine;

namespace DltFramework
{
    /// <summary>
    /// 窗口基类：启动时 InitView、InitListener 各执行一次，每次显示后执行 Init，隐藏后执行 OnViewHide
    /// </summary>
    public abstract class BaseWindow : MonoBehaviour
    {
        public abstract void Init();

        protected abstract void InitView();

        protected abstract void InitListener();

        public virtual void OnViewHide()
        {
        }

        /// <summary>
        /// 绑定窗口，由启动类调用
        /// </summary>
        internal void InitWindow()
        {
            InitView();
            InitListener();
        }

        /// <summary>
        /// 按窗口下的路径绑定物体或它上面的组件
        /// </summary>
        protected void BindUi<T>(ref T ui, string path) where T : UnityEngine.Object
        {
            Transform uiTransform = transform.Find(path);
            // When T is GameObject, the found object itself is taken; otherwise it is the
            // component of type T on that object. For example, ModelSelect binds both an
            // Interactable and a PressableButtonHoloLens2 from "Background/InKind". The path must
            // exist under this window.
            ui = typeof(T) == typeof(GameObject) ? uiTransform.gameObject as T : uiTransform.GetComponent(typeof(T)) as T;
        }

        protected void DisPlayObj(bool isShow, GameObject obj)
        {
            obj.SetActive(isShow);
        }

        protected void DisPlayObj(bool isShow, Component obj)
        {
            obj.gameObject.SetActive(isShow);
        }

        protected void DisplayEntity(bool isShow, string entityName)
        {
            EntityFrameComponent.Instance.DisplayEntity(isShow, entityName);
        }

        #region 显示与隐藏
        protected void ShowView(Type windowType)
        {
            GetWindow(windowType).ShowThisView();
        }

        protected void HideView(Type windowType)
        {
            GetWindow(windowType).HideThisView();
        }

        public void ShowThisView()
        {
            // The object is activated before Init runs, so Init always sees the window in the
            // active hierarchy.
            gameObject.SetActive(true);
            Init();
        }

        public void HideThisView()
        {
            gameObject.SetActive(false);
            OnViewHide();
        }

        private static BaseWindow GetWindow(Type windowType)
        {
            // Matches the exact runtime type, so a subclass of windowType does not match.
            // Array.Find returns the first match, or null when none matches.
            return Array.Find(DataFrameComponent.Hierarchy_GetAllObjectsInScene<BaseWindow>(), window => window.GetType() == windowType);
        }
        #endregion
    }
}
