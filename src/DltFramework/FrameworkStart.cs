/*
 * Starts the framework in the engine's first frame and ends it with the scene. Registering events,
 * binding every window and starting every scene component run in a fixed order before the first
 * window is shown.
 */
using UnityEngine;

namespace DltFramework
{
    /// <summary>
    /// 框架启动类：挂在框架根物体上，由引擎创建
    /// </summary>
    public class FrameworkStart : MonoBehaviour
    {
        //最先显示的窗口，在检视面板中设置
        public BaseWindow firstWindow;

        private void Start()
        {
            // Events are registered first, so window binding, StartComponent and the first
            // window's Init can already send events by name.
            ListenerFrameComponent.Instance.RegisterListener();
            foreach (BaseWindow window in DataFrameComponent.Hierarchy_GetAllObjectsInScene<BaseWindow>())
            {
                window.InitWindow();
            }
            // Windows are bound before any scene component starts, so a component's start may
            // already show or call a window.
            foreach (SceneComponent sceneComponent in DataFrameComponent.Hierarchy_GetAllObjectsInScene<SceneComponent>())
            {
                sceneComponent.StartComponent();
            }
            // The first window is shown last, once every window's bound fields and every component
            // are ready for its Init.
            firstWindow.ShowThisView();
        }

        //场景结束
        private void OnDestroy()
        {
            // OnDestroy runs when the scene ends, and each scene component, inactive ones
            // included, gets EndComponent.
            foreach (SceneComponent sceneComponent in DataFrameComponent.Hierarchy_GetAllObjectsInScene<SceneComponent>())
            {
                sceneComponent.EndComponent();
            }
        }
    }
}
