/*
 * Shows the end-of-run report window with a single Complete button and a line of end text.
 * ShowThisViewEvent stops the step controller's timer, shows this view and hides Intercom.
 * Releasing Complete waits 245 ms after the unpress sound. It then hides the report, ends the
 * operation and returns to ModelSelect. Hiding the view saves environment move data and clears
 * every listener on the Complete button's events.
 */
using Cysharp.Threading.Tasks;
using DltFramework;
using Microsoft.MixedReality.Toolkit.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

//报告页
[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class Report : BaseWindow
{
    private Image _completeSelect;


    private Image _completeNoSelect;

    private GameObject _complete;

    private Interactable _completeInteractable;
    private PressableButtonHoloLens2 _completePressableButtonHoloLens2;
    private Text _endText;

    public override void Init()
    {
        // Each Init replaces any listeners already on the Complete button's events with this
        // view's handlers.
        MRTKButtonListener.AddListener(_completeInteractable, _completePressableButtonHoloLens2, OnCompleteEnter, OnCompleteExit, OnCompletePressed, OnCompleteRelease);
    }

    protected override void InitView()
    {
        BindUi(ref _completeSelect, "Background/CompleteSelect ");
        BindUi(ref _completeNoSelect, "Background/CompleteNoSelect");
        BindUi(ref _complete, "Background/Complete");
        BindUi(ref _completeInteractable, "Background/Complete");
        BindUi(ref _completePressableButtonHoloLens2, "Background/Complete");
        BindUi(ref _endText, "Background/endText");
    }
    protected override void InitListener()
    {

    }

    #region 完成
    public override void OnViewHide()
    {
        base.OnViewHide();
        ListenerFrameComponent.Instance.envMoveSceneComponent.SaveEnvMoveData();
        // RemoveListener clears all listeners on these events, not only this view's handlers.
        MRTKButtonListener.RemoveListener(_completeInteractable, _completePressableButtonHoloLens2, OnCompleteEnter, OnCompleteExit, OnCompletePressed, OnCompleteRelease);
    }
    //进入
    private void OnCompleteEnter()
    {
        DisPlayObj(true, _completeSelect);
        DisPlayObj(false, _completeNoSelect);
    }
    //退出
    private void OnCompleteExit()
    {
        DisPlayObj(false, _completeSelect);
        DisPlayObj(true, _completeNoSelect);
    }
    //按下
    //播放按下声音
    private void OnCompletePressed()
    {
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonPressAudio();
    }
    //松开
    private async void OnCompleteRelease()
    {
        // The release is ignored unless the button still has focus or touch.
        if (!_completeInteractable.HasFocus && !_completePressableButtonHoloLens2.IsTouching)
        {
            return;
        }
        //如果是点击到按钮的话
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        HideThisView();
        // EndOperation stops the step timers and action before ModelSelect is shown.
        ListenerFrameComponent.Instance.stepControllerSceneComponent.EndOperation();
        ShowView(typeof(ModelSelect));
    }
    #endregion

    [AddListenerEvent]
    private void SetEndText(string text)
    {
        // Both branches assign the same text, so the operation mode does not change the result.
        if (ListenerFrameComponent.Instance.modelSelect.GetOperationModel() == OperationModel.InKind)
        {
            _endText.text = text;
        }
        else
        {
            _endText.text = text;
        }
    }

    [AddListenerEvent]
    void ShowThisViewEvent()
    {
        // The timer task is deleted first, so the countdown shown in the report stops changing.
        ListenerFrameComponent.Instance.stepControllerSceneComponent.StopTask();
        ShowThisView();
        HideView(typeof(Intercom));
    }
}
