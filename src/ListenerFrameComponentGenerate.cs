/*
 * Gives the event center one field per component type, so callers write typed calls such as
 * ListenerFrameComponent.Instance.report.ShowThisViewEvent(). Each wrapper method forwards to
 * SendEvent with the class name and method name as strings, and casts the returned object where
 * the method has a result. A name here matches a registered method only when it equals the
 * target's GetType().Name and method name exactly. A renamed method or class therefore fails only
 * when it is called.
 */
using UnityEngine;

namespace DltFramework
{
    //由框架编辑器生成：每个组件一个字段，每个被调用的事件一个方法，均交给事件中心
    public partial class ListenerFrameComponent
    {
        /// <summary>
        /// These fields are plain objects rather than components, so they exist as soon as
        /// ListenerFrameComponent does. Calls through them still need RegisterListener to have run.
        /// </summary>
        public StepControllerSceneComponentEvent stepControllerSceneComponent = new StepControllerSceneComponentEvent();
        public ReportEvent report = new ReportEvent();
        public IntercomEvent intercom = new IntercomEvent();
        public ModelSelectEvent modelSelect = new ModelSelectEvent();
        public ButtonAudioSceneComponentEvent buttonAudioSceneComponent = new ButtonAudioSceneComponentEvent();
        public EnvMoveSceneComponentEvent envMoveSceneComponent = new EnvMoveSceneComponentEvent();
        public IconMenuControllerComponentEvent iconMenuControllerComponent = new IconMenuControllerComponentEvent();
    }

    /// <summary>
    /// Each method corresponds to one [AddListenerEvent] method on StepControllerSceneComponent.
    /// The arguments are passed in order as the object array.
    /// </summary>
    public class StepControllerSceneComponentEvent
    {
        public void StartOperation()
        {
            ListenerFrameComponent.Instance.SendEvent("StepControllerSceneComponent", "StartOperation");
        }

        public bool IsClickRight(int clickIndex)
        {
            // The returned object is unboxed to bool, so the target method must return a bool.
            return (bool)ListenerFrameComponent.Instance.SendEvent("StepControllerSceneComponent", "IsClickRight", clickIndex);
        }

        public void EndOperation()
        {
            ListenerFrameComponent.Instance.SendEvent("StepControllerSceneComponent", "EndOperation");
        }

        public void StopTask()
        {
            ListenerFrameComponent.Instance.SendEvent("StepControllerSceneComponent", "StopTask");
        }
    }

    public class ReportEvent
    {
        /// <summary>
        /// The key "Report.SetEndText" is built at call time, so the Report window must be in the
        /// scene with that method marked.
        /// </summary>
        public void SetEndText(string text)
        {
            ListenerFrameComponent.Instance.SendEvent("Report", "SetEndText", text);
        }

        public void ShowThisViewEvent()
        {
            ListenerFrameComponent.Instance.SendEvent("Report", "ShowThisViewEvent");
        }
    }

    public class IntercomEvent
    {
        public void ShowTimeOrScore(string text)
        {
            // Forwards the text to Intercom's private ShowTimeOrScore, which reflection reaches
            // because registration includes non-public methods.
            ListenerFrameComponent.Instance.SendEvent("Intercom", "ShowTimeOrScore", text);
        }
    }

    public class ModelSelectEvent
    {
        public OperationModel GetOperationModel()
        {
            // The object is unboxed to OperationModel, the return type of ModelSelect's method.
            return (OperationModel)ListenerFrameComponent.Instance.SendEvent("ModelSelect", "GetOperationModel");
        }
    }

    public class ButtonAudioSceneComponentEvent
    {
        public void PlayButtonPressAudio()
        {
            ListenerFrameComponent.Instance.SendEvent("ButtonAudioSceneComponent", "PlayButtonPressAudio");
        }

        public void PlayButtonUnpressAudio()
        {
            ListenerFrameComponent.Instance.SendEvent("ButtonAudioSceneComponent", "PlayButtonUnpressAudio");
        }
    }

    public class EnvMoveSceneComponentEvent
    {
        public void SaveEnvMoveData()
        {
            ListenerFrameComponent.Instance.SendEvent("EnvMoveSceneComponent", "SaveEnvMoveData");
        }
    }

    public class IconMenuControllerComponentEvent
    {
        /// <summary>
        /// The icon object and flag are boxed into the argument array in this order, and they must
        /// match the target method's two parameters.
        /// </summary>
        public void SetHighLightTask(GameObject icon, bool isOn)
        {
            ListenerFrameComponent.Instance.SendEvent("IconMenuControllerComponent", "SetHighLightTask", icon, isOn);
        }

        public void StopHighLightTask()
        {
            ListenerFrameComponent.Instance.SendEvent("IconMenuControllerComponent", "StopHighLightTask");
        }
    }
}
