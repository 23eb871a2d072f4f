/*
 * Drives a palm-up menu of twelve numbered icon buttons. The menu group "IconManager" appears when
 * a hand is first detected while GetEntityState("Env") is true, and hides when the last hand is
 * lost. StartComponent caches each icon root "N" and its button object "NGam", then registers
 * enter, exit, press and release callbacks for every button; EndComponent removes them along with
 * the hand events. Hovering swaps an icon's child 0 for child 3 and pressing plays a sound. A
 * release that still has focus or touch plays a second sound, waits 245 ms, reports the icon
 * number to the step controller and restores the icon's default look, while one coroutine handle
 * lets an icon blink its children 1 and 2.
 */
using Cysharp.Threading.Tasks;
using DltFramework;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities.Solvers;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class IconMenuControllerComponent : SceneComponent
{
    /// <summary>
    /// Per-icon fields come in sets of four for N = 1 to 12: the icon root from entity "N", whose
    /// children 0 to 3 are the images IconImageReset treats as normal, blink frame 1, blink frame 2
    /// and hover, plus the button object "NGam" with its Interactable and PressableButtonHoloLens2,
    /// all filled by Init.
    /// </summary>
    private GameObject _1;
    private GameObject _1Gam;
    private Interactable _1GamInteractable;
    private PressableButtonHoloLens2 _1GamPressableButtonHoloLens2;
    private GameObject _2;
    private GameObject _2Gam;
    private Interactable _2GamInteractable;
    private PressableButtonHoloLens2 _2GamPressableButtonHoloLens2;
    private GameObject _3;
    private GameObject _3Gam;
    private Interactable _3GamInteractable;
    private PressableButtonHoloLens2 _3GamPressableButtonHoloLens2;
    private GameObject _4;
    private GameObject _4Gam;
    private Interactable _4GamInteractable;
    private PressableButtonHoloLens2 _4GamPressableButtonHoloLens2;
    private GameObject _5;
    private GameObject _5Gam;
    private Interactable _5GamInteractable;
    private PressableButtonHoloLens2 _5GamPressableButtonHoloLens2;
    private GameObject _6;
    private GameObject _6Gam;
    private Interactable _6GamInteractable;
    private PressableButtonHoloLens2 _6GamPressableButtonHoloLens2;
    private GameObject _7;
    private GameObject _7Gam;
    private Interactable _7GamInteractable;
    private PressableButtonHoloLens2 _7GamPressableButtonHoloLens2;
    private GameObject _8;
    private GameObject _8Gam;
    private Interactable _8GamInteractable;
    private PressableButtonHoloLens2 _8GamPressableButtonHoloLens2;
    private GameObject _9;
    private GameObject _9Gam;
    private Interactable _9GamInteractable;
    private PressableButtonHoloLens2 _9GamPressableButtonHoloLens2;
    private GameObject _10;
    private GameObject _10Gam;
    private Interactable _10GamInteractable;
    private PressableButtonHoloLens2 _10GamPressableButtonHoloLens2;
    private GameObject _11;
    private GameObject _11Gam;
    private Interactable _11GamInteractable;
    private PressableButtonHoloLens2 _11GamPressableButtonHoloLens2;
    private GameObject _12;
    private GameObject _12Gam;
    private Interactable _12GamInteractable;
    private PressableButtonHoloLens2 _12GamPressableButtonHoloLens2;
    /// <summary>
    /// Palm-up hand constraint taken from entity "IconMenu" in StartComponent; its first-hand and
    /// last-hand events are the only things that show or hide the menu group.
    /// </summary>
    private HandConstraintPalmUp iconConstraintPalmUp;


    private string clickBtn;
    /// <summary>
    /// Handle of the current blink coroutine; it is set only by SetHighLightTask and stopped there,
    /// in StopHighLightTask and in EndComponent.
    /// </summary>
    private Coroutine highLightTask;

    public override void StartComponent()
    {
        // Init caches all twelve icons and wires their buttons before the hand events are hooked
        // up, so every button is live by the time the menu can first appear.
        Init();
        iconConstraintPalmUp = GetEntity<HandConstraintPalmUp>("IconMenu");
        OnAddListener();
        // The menu group starts hidden and its scale is set to one, so it appears at full size
        // once OnFirstHandDetected shows it.
        DisplayEntity(false, "IconManager");
        GetEntity<Transform>("IconManager").localScale = Vector3.one;
    }
    [AddListenerEvent]
    private void OnAddListener()
    {
        // Subscribes by method group, so OnRemoveListener can later remove these same two
        // handlers.
        iconConstraintPalmUp.OnFirstHandDetected.AddListener(OnFirstHandDetected);
        iconConstraintPalmUp.OnLastHandLost.AddListener(OnLastHandLost);
    }

    private void OnLastHandLost()
    {
        // Hides the menu whenever the last tracked hand is lost, without checking "Env".
        DisplayEntity(false, "IconManager");
    }

    private async void OnFirstHandDetected()
    {
        // Showing is gated on the "Env" entity state; if it is false, a detected hand leaves the
        // menu hidden until the next first-hand event.
        if (GetEntityState("Env"))
            DisplayEntity(true, "IconManager");
    }

    [AddListenerEvent]
    private void OnRemoveListener()
    {
        // Mirrors OnAddListener exactly, removing the same two method-group handlers from the same
        // constraint.
        iconConstraintPalmUp.OnFirstHandDetected.RemoveListener(OnFirstHandDetected);
        iconConstraintPalmUp.OnLastHandLost.RemoveListener(OnLastHandLost);

    }
    /// <summary>
    /// Tears down in the reverse order of setup: button callbacks for all twelve icons, then any
    /// running blink coroutine, then the hand events. It reads the cached buttons and palm
    /// constraint, so StartComponent must have run before it.
    /// </summary>
    public override void EndComponent()
    {
        // Each call passes the same shape of arguments as the matching AddListener in Init: the
        // button's two components, enter and exit lambdas carrying the icon number, the shared
        // press handler and that icon's own release handler.
        MRTKButtonListener.RemoveListener(_1GamInteractable, _1GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("1");
        }, () =>
        {
            ExamIconExit("1");
        }, ExamIconPressed, ExamIcon1Release);
        MRTKButtonListener.RemoveListener(_2GamInteractable, _2GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("2");
        }, () =>
        {
            ExamIconExit("2");
        }, ExamIconPressed, ExamIcon2Release);
        MRTKButtonListener.RemoveListener(_3GamInteractable, _3GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("3");
        }, () =>
        {
            ExamIconExit("3");
        }, ExamIconPressed, ExamIcon3Release);
        MRTKButtonListener.RemoveListener(_4GamInteractable, _4GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("4");
        }, () =>
        {
            ExamIconExit("4");
        }, ExamIconPressed, ExamIcon4Release);
        MRTKButtonListener.RemoveListener(_5GamInteractable, _5GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("5");
        }, () =>
        {
            ExamIconExit("5");
        }, ExamIconPressed, ExamIcon5Release);
        MRTKButtonListener.RemoveListener(_6GamInteractable, _6GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("6");
        }, () =>
        {
            ExamIconExit("6");
        }, ExamIconPressed, ExamIcon6Release);
        MRTKButtonListener.RemoveListener(_7GamInteractable, _7GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("7");
        }, () =>
        {
            ExamIconExit("7");
        }, ExamIconPressed, ExamIcon7Release);
        MRTKButtonListener.RemoveListener(_8GamInteractable, _8GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("8");
        }, () =>
        {
            ExamIconExit("8");
        }, ExamIconPressed, ExamIcon8Release);
        MRTKButtonListener.RemoveListener(_9GamInteractable, _9GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("9");
        }, () =>
        {
            ExamIconExit("9");
        }, ExamIconPressed, ExamIcon9Release);
        MRTKButtonListener.RemoveListener(_10GamInteractable, _10GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("10");
        }, () =>
        {
            ExamIconExit("10");
        }, ExamIconPressed, ExamIcon10Release);
        MRTKButtonListener.RemoveListener(_11GamInteractable, _11GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("11");
        }, () =>
        {
            ExamIconExit("11");
        }, ExamIconPressed, ExamIcon11Release);
        MRTKButtonListener.RemoveListener(_12GamInteractable, _12GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("12");
        }, () =>
        {
            ExamIconExit("12");
        }, ExamIconPressed, ExamIcon12Release);
        // The handle stays null until SetHighLightTask has started a coroutine at least once.
        if (highLightTask != null)
        {
            StopCoroutine(highLightTask);
        }
        OnRemoveListener();

    }
    /// <summary>
    /// For each icon the number string given to the enter and exit lambdas must equal the root's
    /// entity name, because those handlers look the root up again by that string rather than using
    /// the cached field.
    /// </summary>
    private void Init()
    {
        _1 = GetEntity<Transform>("1").gameObject;
        _1Gam = GetEntity<Transform>("1Gam").gameObject;
        // Both components come from the same "NGam" entity, so a release handler's focus and touch
        // checks read one button object.
        _1GamInteractable = GetEntity<Interactable>("1Gam");
        _1GamPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("1Gam");
        _2 = GetEntity<Transform>("2").gameObject;
        _2Gam = GetEntity<Transform>("2Gam").gameObject;
        _2GamInteractable = GetEntity<Interactable>("2Gam");
        _2GamPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("2Gam");
        _3 = GetEntity<Transform>("3").gameObject;
        _3Gam = GetEntity<Transform>("3Gam").gameObject;
        _3GamInteractable = GetEntity<Interactable>("3Gam");
        _3GamPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("3Gam");
        _4 = GetEntity<Transform>("4").gameObject;
        _4Gam = GetEntity<Transform>("4Gam").gameObject;
        _4GamInteractable = GetEntity<Interactable>("4Gam");
        _4GamPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("4Gam");
        _5 = GetEntity<Transform>("5").gameObject;
        _5Gam = GetEntity<Transform>("5Gam").gameObject;
        _5GamInteractable = GetEntity<Interactable>("5Gam");
        _5GamPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("5Gam");
        _6 = GetEntity<Transform>("6").gameObject;
        _6Gam = GetEntity<Transform>("6Gam").gameObject;
        _6GamInteractable = GetEntity<Interactable>("6Gam");
        _6GamPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("6Gam");
        _7 = GetEntity<Transform>("7").gameObject;
        _7Gam = GetEntity<Transform>("7Gam").gameObject;
        _7GamInteractable = GetEntity<Interactable>("7Gam");
        _7GamPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("7Gam");
        _8 = GetEntity<Transform>("8").gameObject;
        _8Gam = GetEntity<Transform>("8Gam").gameObject;
        _8GamInteractable = GetEntity<Interactable>("8Gam");
        _8GamPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("8Gam");
        _9 = GetEntity<Transform>("9").gameObject;
        _9Gam = GetEntity<Transform>("9Gam").gameObject;
        _9GamInteractable = GetEntity<Interactable>("9Gam");
        _9GamPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("9Gam");
        _10 = GetEntity<Transform>("10").gameObject;
        _10Gam = GetEntity<Transform>("10Gam").gameObject;
        _10GamInteractable = GetEntity<Interactable>("10Gam");
        _10GamPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("10Gam");
        _11 = GetEntity<Transform>("11").gameObject;
        _11Gam = GetEntity<Transform>("11Gam").gameObject;
        _11GamInteractable = GetEntity<Interactable>("11Gam");
        _11GamPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("11Gam");
        _12 = GetEntity<Transform>("12").gameObject;
        _12Gam = GetEntity<Transform>("12Gam").gameObject;
        _12GamInteractable = GetEntity<Interactable>("12Gam");
        _12GamPressableButtonHoloLens2 = GetEntity<PressableButtonHoloLens2>("12Gam");
        // Registers icon 1: hovering runs ExamIconEnter("1"), leaving runs ExamIconExit("1"),
        // pressing plays the shared sound and releasing runs ExamIcon1Release; the eleven calls
        // below differ only in number.
        MRTKButtonListener.AddListener(_1GamInteractable, _1GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("1");
        }, () =>
        {
            ExamIconExit("1");
        }, ExamIconPressed, ExamIcon1Release);
        MRTKButtonListener.AddListener(_2GamInteractable, _2GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("2");
        }, () =>
        {
            ExamIconExit("2");
        }, ExamIconPressed, ExamIcon2Release);
        MRTKButtonListener.AddListener(_3GamInteractable, _3GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("3");
        }, () =>
        {
            ExamIconExit("3");
        }, ExamIconPressed, ExamIcon3Release);
        MRTKButtonListener.AddListener(_4GamInteractable, _4GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("4");
        }, () =>
        {
            ExamIconExit("4");
        }, ExamIconPressed, ExamIcon4Release);
        MRTKButtonListener.AddListener(_5GamInteractable, _5GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("5");
        }, () =>
        {
            ExamIconExit("5");
        }, ExamIconPressed, ExamIcon5Release);
        MRTKButtonListener.AddListener(_6GamInteractable, _6GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("6");
        }, () =>
        {
            ExamIconExit("6");
        }, ExamIconPressed, ExamIcon6Release);
        MRTKButtonListener.AddListener(_7GamInteractable, _7GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("7");
        }, () =>
        {
            ExamIconExit("7");
        }, ExamIconPressed, ExamIcon7Release);
        MRTKButtonListener.AddListener(_8GamInteractable, _8GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("8");
        }, () =>
        {
            ExamIconExit("8");
        }, ExamIconPressed, ExamIcon8Release);
        MRTKButtonListener.AddListener(_9GamInteractable, _9GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("9");
        }, () =>
        {
            ExamIconExit("9");
        }, ExamIconPressed, ExamIcon9Release);
        MRTKButtonListener.AddListener(_10GamInteractable, _10GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("10");
        }, () =>
        {
            ExamIconExit("10");
        }, ExamIconPressed, ExamIcon10Release);
        MRTKButtonListener.AddListener(_11GamInteractable, _11GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("11");
        }, () =>
        {
            ExamIconExit("11");
        }, ExamIconPressed, ExamIcon11Release);
        MRTKButtonListener.AddListener(_12GamInteractable, _12GamPressableButtonHoloLens2, () =>
        {
            ExamIconEnter("12");
        }, () =>
        {
            ExamIconExit("12");
        }, ExamIconPressed, ExamIcon12Release);
    }

    /// <summary>
    /// Looks the root up by name on each call; for example ExamIconEnter("5") hides child 0 of
    /// entity "5" and shows its child 3, leaving children 1 and 2 as they were.
    /// </summary>
    private void ExamIconEnter(string iconName)
    {
        DisPlayObj(false, GetEntity<Transform>(iconName).GetChild(0).gameObject);
        DisPlayObj(true, GetEntity<Transform>(iconName).GetChild(3).gameObject);
    }
    /// <summary>
    /// Exact reverse of ExamIconEnter for the same two children, so an icon that was blinking keeps
    /// its blink frames visible after the pointer leaves.
    /// </summary>
    private void ExamIconExit(string iconName)
    {
        DisPlayObj(true, GetEntity<Transform>(iconName).GetChild(0).gameObject);
        DisPlayObj(false, GetEntity<Transform>(iconName).GetChild(3).gameObject);
    }
    /// <summary>
    /// One handler serves all twelve buttons, since pressing only plays the press sound and needs
    /// no icon number.
    /// </summary>
    private void ExamIconPressed()
    {
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonPressAudio();
    }
    private async void ExamIcon1Release()
    {
        // Ignores a release once the button has neither focus nor touch, so letting go after
        // moving off it does nothing; either one still being true counts as a click.
        if (!_1GamInteractable.HasFocus && !_1GamPressableButtonHoloLens2.IsTouching) return;
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        // The step controller is told only after this 245 ms wait, so for that long after the
        // unpress sound the icon keeps whatever images it had.
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        // Reports 1 for this icon; the other eleven handlers differ only in the button they check,
        // the number they pass and the root they reset.
        ListenerFrameComponent.Instance.stepControllerSceneComponent.IsClickRight(1);
        // Resets to the normal image only; it does not stop highLightTask, so a blink coroutine
        // running on this icon turns a blink frame back on at its next 0.25 s step.
        IconImageReset(_1);
    }
    private async void ExamIcon2Release()
    {
        if (!_2GamInteractable.HasFocus && !_2GamPressableButtonHoloLens2.IsTouching) return;
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        // The number passed here must stay in step with the "2Gam" button checked above and the _2
        // root reset below.
        ListenerFrameComponent.Instance.stepControllerSceneComponent.IsClickRight(2);
        IconImageReset(_2);
    }
    private async void ExamIcon3Release()
    {
        if (!_3GamInteractable.HasFocus && !_3GamPressableButtonHoloLens2.IsTouching) return;
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        ListenerFrameComponent.Instance.stepControllerSceneComponent.IsClickRight(3);
        IconImageReset(_3);
    }
    private async void ExamIcon4Release()
    {
        if (!_4GamInteractable.HasFocus && !_4GamPressableButtonHoloLens2.IsTouching) return;
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        ListenerFrameComponent.Instance.stepControllerSceneComponent.IsClickRight(4);
        IconImageReset(_4);
    }
    private async void ExamIcon5Release()
    {
        if (!_5GamInteractable.HasFocus && !_5GamPressableButtonHoloLens2.IsTouching) return;
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        ListenerFrameComponent.Instance.stepControllerSceneComponent.IsClickRight(5);
        IconImageReset(_5);
    }
    private async void ExamIcon6Release()
    {
        if (!_6GamInteractable.HasFocus && !_6GamPressableButtonHoloLens2.IsTouching) return;
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        ListenerFrameComponent.Instance.stepControllerSceneComponent.IsClickRight(6);
        IconImageReset(_6);
    }
    private async void ExamIcon7Release()
    {
        if (!_7GamInteractable.HasFocus && !_7GamPressableButtonHoloLens2.IsTouching) return;
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        ListenerFrameComponent.Instance.stepControllerSceneComponent.IsClickRight(7);
        IconImageReset(_7);
    }
    private async void ExamIcon8Release()
    {
        if (!_8GamInteractable.HasFocus && !_8GamPressableButtonHoloLens2.IsTouching) return;
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        ListenerFrameComponent.Instance.stepControllerSceneComponent.IsClickRight(8);
        IconImageReset(_8);
    }
    private async void ExamIcon9Release()
    {
        if (!_9GamInteractable.HasFocus && !_9GamPressableButtonHoloLens2.IsTouching) return;
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        ListenerFrameComponent.Instance.stepControllerSceneComponent.IsClickRight(9);
        IconImageReset(_9);
    }
    private async void ExamIcon10Release()
    {
        if (!_10GamInteractable.HasFocus && !_10GamPressableButtonHoloLens2.IsTouching) return;
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        ListenerFrameComponent.Instance.stepControllerSceneComponent.IsClickRight(10);
        IconImageReset(_10);
    }
    private async void ExamIcon11Release()
    {
        if (!_11GamInteractable.HasFocus && !_11GamPressableButtonHoloLens2.IsTouching) return;
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        ListenerFrameComponent.Instance.stepControllerSceneComponent.IsClickRight(11);
        IconImageReset(_11);
    }
    private async void ExamIcon12Release()
    {
        if (!_12GamInteractable.HasFocus && !_12GamPressableButtonHoloLens2.IsTouching) return;
        ListenerFrameComponent.Instance.buttonAudioSceneComponent.PlayButtonUnpressAudio();
        await UniTask.Delay(TimeSpan.FromMilliseconds(245));
        // Icon 12 reports 12, the highest number this component passes to IsClickRight.
        ListenerFrameComponent.Instance.stepControllerSceneComponent.IsClickRight(12);
        IconImageReset(_12);
    }


    /// <summary>
    /// 设置图标的高亮显示任务
    /// </summary>
    /// <param name="icon">图标的游戏对象</param>
    /// <param name="isOn">是否开启高亮</param>
    [AddListenerEvent]
    private void SetHighLightTask(GameObject icon, bool isOn)
    {
        // Stopping first keeps at most one blink coroutine behind this handle; starting a new one
        // without it would leave the old one toggling its icon with no handle left to stop it.
        StopHighLightTask();
        highLightTask = StartCoroutine(HighLightTask(icon, isOn));
    }

    /// <summary>
    /// 高亮显示的任务协程
    /// </summary>
    /// <param name="icon">图标的游戏对象</param>
    /// <param name="isOn">是否开启高亮</param>
    /// <returns>协程的迭代器</returns>
    private IEnumerator HighLightTask(GameObject icon, bool isOn)
    {
        // Children 1 and 2 are the two alternating frames; the icon needs at least three children
        // or GetChild throws.
        GameObject iconBlinkFrame1 = icon.transform.GetChild(1).gameObject;
        GameObject iconBlinkFrame2 = icon.transform.GetChild(2).gameObject;
        // With isOn false the coroutine ends at once without touching any child, so
        // SetHighLightTask(icon, false) only stops the previous blink and leaves whichever frame
        // was last shown.
        if (isOn)
        {
            // Shows frame 1 for 0.25 s, then frame 2 for 0.25 s, one full cycle every 0.5 s, and
            // loops until StopCoroutine ends it.
            while (true)
            {
                DisPlayObj(false, iconBlinkFrame2);
                DisPlayObj(true, iconBlinkFrame1);
                yield return new WaitForSeconds(0.25f);
                DisPlayObj(true, iconBlinkFrame2);
                DisPlayObj(false, iconBlinkFrame1);
                yield return new WaitForSeconds(0.25f);
            }
        }
    }


    /// <summary>
    /// 停止高亮显示任务
    /// </summary>
    [AddListenerEvent]
    private void StopHighLightTask()
    {
        // Only stops the coroutine; the icon's children stay as the last frame left them, so
        // IconImageReset is needed to bring back the normal image.
        if (highLightTask != null)
        {
            StopCoroutine(highLightTask);
        }
    }
    /// <summary>
    /// Every image swap in this component goes through this single SetActive call.
    /// </summary>
    private void DisPlayObj(bool isShow, GameObject obj)
    {
        obj.SetActive(isShow);
    }

    /// <summary>
    /// Restores the default look, child 0 on and children 1 to 3 off; the icon root needs at least
    /// four children, the same as ExamIconEnter and ExamIconExit.
    /// </summary>
    private void IconImageReset(GameObject icon)
    {
        GameObject iconNormal = icon.transform.GetChild(0).gameObject;
        GameObject iconBlinkFrame1 = icon.transform.GetChild(1).gameObject;
        GameObject iconBlinkFrame2 = icon.transform.GetChild(2).gameObject;
        GameObject iconHover = icon.transform.GetChild(3).gameObject;

        DisPlayObj(true, iconNormal);
        DisPlayObj(false, iconBlinkFrame1);
        DisPlayObj(false, iconBlinkFrame2);
        DisPlayObj(false, iconHover);
    }
}
