/*
 * This window is where the trainee chooses between the two operation modes. Each time the window
 * is shown, Init wires both buttons to a press handler, which plays the press sound, and a release
 * handler that carries that button's mode. A release that still has focus or touch plays the
 * release sound, waits briefly, stores the mode, and then moves to NormalRun. Other code reads the
 * stored mode through the GetOperationModel event.
 */
using Cysharp.Threading.Tasks;
using DltFramework;
using Microsoft.MixedReality.Toolkit.UI;
using System;
using UnityEngine;

//模式选择页
[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class ModelSelect : BaseWindow
{
    private Interactable _inKindInteractable;
    private PressableButtonHoloLens2 _inKindPressableButtonHoloLens2;
    private Interactable _offlineInteractable;
    private PressableButtonHoloLens2 _offlinePressableButtonHoloLens2;
    /// <summary>
    /// Holds the mode chosen last. Until a choice is made, it is the enum's first value, InKind.
    /// </summary>
    private OperationModel _operationModel;

    /// <summary>
    /// Init runs on every ShowThisView, so the listeners are set up again each time the window is
    /// shown. Both release handlers share OnModelRelease and differ only in the objects and mode
    /// they pass.
    /// </summary>
    public override void Init()
    {
        MRTKButtonListener.AddListener(_inKindInteractable, _inKindPressableButtonHoloLens2, null, null, OnModelPressed, () =>
        {
            OnModelRelease(_inKindInteractable, _inKindPressableButtonHoloLens2, OperationModel.InKind);
        });
        MRTKButtonListener.AddListener(_offlineInteractable, _offlinePressableButtonHoloLens2, null, null, OnModelPressed, () =>
        {
            OnModelRelease(_offlineInteractable, _offlinePressableButtonHoloLens2, OperationModel.Offline);
        });
    }

    protected override void InitView()
    {
        BindUi(ref _inKindInteractable, "Background/InKind");
        BindUi(ref _inKindPressableButtonHoloLens2, "Background/InKind");
        BindUi(ref _offlineInteractable, "Background/Offline");
        BindUi(ref _offlinePressableButtonHoloLens2, "Background/Offline");
    }

    protected override void InitListener()
    {

    }

    #region 选择模式
    //按下
    //播放按下声音
    private void OnModelPressed()
    {
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonPressAudio();
    }
    //松开
    private async void OnModelRelease(Interactable interactable, PressableButtonHoloLens2 pressableButtonHoloLens2, OperationModel operationModel)
    {
        // A release counts only while the button still has focus or is being touched, so letting
        // go after moving away does nothing. This is why a click in the example host gives focus
        // before pressing.
        if (!interactable.HasFocus && !pressableButtonHoloLens2.IsTouching)
        {
            return;
        }
        //如果是点击到按钮的话
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        // Being async void, the method returns to the caller here, and the rest runs later on the
        // loop after 245 ms.
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        // The mode is stored before the switch, so NormalRun's Init can already read it through
        // the event.
        _operationModel = operationModel;
        HideThisView();
        ShowView(typeof(NormalRun));
    }
    #endregion

    /// <summary>
    /// This method is reached only through ModelSelectEvent.GetOperationModel, and the boxed enum
    /// is unboxed there.
    /// </summary>
    [AddListenerEvent]
    private OperationModel GetOperationModel()
    {
        return _operationModel;
    }
}
