/*
 * Runs an intro window that types out a drill description character by character and then reveals
 * two buttons. One button returns to ModelSelect; the other starts the operation and shows
 * Intercom. Init wires both buttons through MRTKButtonListener and starts the typing coroutine.
 * Hover handlers swap the selected and unselected images. Release handlers act only when the
 * button still has focus or touch. After a 245 ms delay they hide this view and move to the next
 * one. OnViewHide detaches the return button's handlers.
 */
using Cysharp.Threading.Tasks;
using DltFramework;
using Microsoft.MixedReality.Toolkit.UI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class NormalRun : BaseWindow
{
    private Text _showText;
    private GameObject _btn;
    private Image _sureSelect;
    private Image _sureNoSelect;
    private GameObject _sure;
    private Interactable _sureInteractable;
    private PressableButtonHoloLens2 _surePressableButtonHoloLens2;
    private Image _returnSelect;
    private Image _returnNoSelect;
    private GameObject _return;
    private Interactable _returnInteractable;
    private PressableButtonHoloLens2 _returnPressableButtonHoloLens2;
    /// <summary>
    /// Holds the running typing coroutine so Step1Start can stop it before starting another.
    /// </summary>
    Coroutine showTextCoroutine;
    public override void Init()
    {
        MRTKButtonListener.AddListener(_returnInteractable, _returnPressableButtonHoloLens2, OnReturnEnter, OnReturnExit, OnReturnPressed, OnReturnRelease);
        // The Sure button's press uses OnReturnPressed, which only plays the shared press sound.
        MRTKButtonListener.AddListener(_sureInteractable, _surePressableButtonHoloLens2, OnSureEnter, OnSureExit, OnReturnPressed, OnSureRelease);
        // Typing starts on every Init, and the button row stays hidden until the text is complete.
        Step1Start();
        DisplayEntity(true,"Env");
    }

    protected override void InitView()
    {
        // Several fields bind to the same path because the Sure and Return objects each carry the
        // GameObject, Interactable and HoloLens 2 button components.
        BindUi(ref _showText, "Background/ShowText");
        BindUi(ref _btn, "Background/Btn");
        BindUi(ref _sureSelect, "Background/Btn/SureSelect");
        BindUi(ref _sureNoSelect, "Background/Btn/SureNoSelect");
        BindUi(ref _sure, "Background/Btn/Sure");
        BindUi(ref _sureInteractable, "Background/Btn/Sure");
        BindUi(ref _surePressableButtonHoloLens2, "Background/Btn/Sure");
        BindUi(ref _returnSelect, "Background/Btn/ReturnSelect");
        BindUi(ref _returnNoSelect, "Background/Btn/ReturnNoSelect");
        BindUi(ref _return, "Background/Btn/Return");
        BindUi(ref _returnInteractable, "Background/Btn/Return");
        BindUi(ref _returnPressableButtonHoloLens2, "Background/Btn/Return");
    }

    protected override void InitListener()
    {

    }

    #region 回到主页面
    //进入
    private void OnReturnEnter()
    {
        DisPlayObj(true, _returnSelect);
        DisPlayObj(false, _returnNoSelect);
    }
    //退出
    private void OnReturnExit()
    {
        DisPlayObj(false, _returnSelect);
        DisPlayObj(true, _returnNoSelect);
    }
    //按下
    //播放按下声音
    private void OnReturnPressed()
    {
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonPressAudio();
    }
    //松开
    private async void OnReturnRelease()
    {
        // A release counts only while the pointer still focuses the button or a finger still
        // touches it. A release after dragging off the button is ignored.
        if (!_returnInteractable.HasFocus && !_returnPressableButtonHoloLens2.IsTouching)
        {
            return;
        }

        //如果是点击到按钮的话
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        // The unpress sound has already started when the 245 ms wait begins, and only then does
        // the view change.
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));

        HideThisView();
        ShowView(typeof(ModelSelect));
        // Environment move data is saved after ModelSelect is shown.
        ListenerFrameComponent.Instance.envMoveSceneComponent.SaveEnvMoveData();
    }
    #endregion

    #region 开始演习按钮
    private void OnSureEnter()
    {
        DisPlayObj(true, _sureSelect);
        DisPlayObj(false, _sureNoSelect);
    }

    private void OnSureExit()
    {
        DisPlayObj(false, _sureSelect);
        DisPlayObj(true, _sureNoSelect);
    }

    private async void OnSureRelease()
    {
        // Same focus-or-touch check as the Return button, so a release away from the button does
        // nothing.
        if (!_sureInteractable.HasFocus && !_surePressableButtonHoloLens2.IsTouching)
        {
            return;
        }


        //如果是点击到按钮的话
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        HideThisView();
        // The step controller starts before Intercom is shown, so its timers and first step are
        // running by then.
        ListenerFrameComponent.Instance.stepControllerSceneComponent.StartOperation();
        ShowView(typeof(Intercom));
    }
    #endregion

    /// <summary>
    /// Only the Return button's handlers are removed here, using RemoveListener for each specific
    /// delegate.
    /// </summary>
    public override void OnViewHide()
    {
        base.OnViewHide();
        ((InteractableOnFocusReceiver)_returnInteractable.InteractableEvents[0].Receiver).OnFocusOn.RemoveListener(OnReturnEnter);
        ((InteractableOnFocusReceiver)_returnInteractable.InteractableEvents[0].Receiver).OnFocusOff.RemoveListener(OnReturnExit);
        ((InteractableOnPressReceiver)_returnInteractable.InteractableEvents[1].Receiver).OnPress.RemoveListener(OnReturnPressed);
        ((InteractableOnPressReceiver)_returnInteractable.InteractableEvents[1].Receiver).OnRelease.RemoveListener(OnReturnRelease);
        _returnPressableButtonHoloLens2.ButtonPressed.RemoveListener(OnReturnPressed);
        _returnPressableButtonHoloLens2.ButtonReleased.RemoveListener(OnReturnRelease);

    }

    /// <summary>
    /// 第一步：逐字显示演习说明
    /// </summary>
    public void Step1Start()
    {
        _showText.text = "";
        DisPlayObj(false, _btn);
        // Stopping the previous coroutine keeps two typing loops from appending to the same Text
        // at once.
        if (showTextCoroutine != null)
        {
            StopCoroutine(showTextCoroutine);
        }
        showTextCoroutine = StartCoroutine(ShowText());
    }

    IEnumerator ShowText()
    {
        // Typing plays on the parent's AudioSource and narration on the text's own AudioSource.
        // Only the typing source is stopped when typing ends.
        var typingAudio = _showText.transform.parent.GetComponent<AudioSource>();
        var narrationAudio = _showText.GetComponent<AudioSource>();
        AudioFrameComponent.Instance.PlayEffectAudio("打字", typingAudio);
        AudioFrameComponent.Instance.PlayEffectAudio("00旁白", narrationAudio);
        string content = "\u2003\u2003苯乙烯精馏装置塔底输送泵出口连接法兰处发生泄露，装置现场地面弥散大面积的苯乙烯焦油，泄露的苯乙烯焦油因静电被点燃发生火灾，现场有人员受伤晕倒，被正在巡检的外操员发现。(点击确认按钮开始安全演练)";
        _showText.text = "";
        // Each character waits 0.145 s. For example, 100 characters take about 14.5 s, plus 1.45 s
        // more for the bracketed part.
        for (int i = 0; i < content.Length; i++)
        {
            // When the opening bracket is reached, a run of em spaces pushes the bracketed prompt
            // away from the body text. A 1.45 s pause follows before the prompt is typed.
            if (content[i] == '(')
            {
                _showText.text += " \u2003\u2003\u2003\u2003\u2003\u2003\u2003\u2003\u2003\u2003\u2003\u2003\u2003\u2003\u2003\u2003";
                yield return new WaitForSeconds(1.45f);
            }
            _showText.text += content[i].ToString();
            yield return new WaitForSeconds(0.145f);
        }

        AudioFrameComponent.Instance.StopEffectAudio(typingAudio);
        // The buttons appear only after the last character, so they cannot be used while the text
        // is still typing.
        DisPlayObj(true, _btn);
    }

    private void Update()
    {
    }
}
