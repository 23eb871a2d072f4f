/*
 * The intercom window has one text field, bound from "Background/TimeOrScoreText". Other code sets
 * it only through the ShowTimeOrScore event.
 */
using DltFramework;
using UnityEngine;
using UnityEngine.UI;

//对讲机页：显示倒计时或分数
[RequireComponent(typeof(BaseWindowGenerateScripts))]
public class Intercom : BaseWindow
{
    private Text _timeOrScoreText;

    public override void Init()
    {
    }

    protected override void InitView()
    {
        BindUi(ref _timeOrScoreText, "Background/TimeOrScoreText");
    }

    protected override void InitListener()
    {

    }

    /// <summary>
    /// The event passes a string, so the caller formats the countdown or score before sending it.
    /// </summary>
    [AddListenerEvent]
    private void ShowTimeOrScore(string text)
    {
        _timeOrScoreText.text = text;
    }
}
