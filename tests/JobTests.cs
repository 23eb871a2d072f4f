using System;
using System.Globalization;
using System.Linq;
using DltFramework;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Visualization;
using Xunit;

// One test a job of shared/JOBS.md, numbered as there, with the rules each job rests on.
public class JobTests : DrillTest
{
    private const string IntercomText = "Intercom/Background/TimeOrScoreText";
    private const string ReportText = "Report/Background/endText";

    /// <summary>
    /// Splitting on the text gives one piece more than its non-overlapping occurrences: "x♪a y♪a"
    /// split on "♪a" gives 3 pieces, so 2.
    /// </summary>
    private int Count(string text)
    {
        return Output.Split(text).Length - 1;
    }

    [Fact]
    public void J01_StartRegistersAndStartsEveryPartAndAppliesThePlacementSavedBeforeARestart()
    {
        Load();
        // Moves Env and leaves through Return so that a placement is saved before the scene is
        // built again.
        Type("click InKind", "wait 20", "move Env 1.5 0 -2", "click Return", "wait 0.3");
        // The second scene reads the same preference folder as the first, so the saved placement
        // must show up on Env.
        Load();
        Assert.True(Shown("ModelSelect"));
        Assert.False(Shown("NormalRun"));
        Assert.False(Shown("IconManager"));
        Assert.Equal(0.005f, Scene.Find("Tank").GetComponent<MeshOutline>().OutlineWidth);
        Assert.Equal(0.001f, Scene.Find("rk_Arrow").GetComponent<MeshOutline>().OutlineWidth);
        Assert.Equal(OperationModel.InKind, ListenerFrameComponent.Instance.modelSelect.GetOperationModel());
        Vector3 position = Scene.Find("Env").transform.localPosition;
        Assert.Equal((1.5f, 0f, -2f), (position.x, position.y, position.z));
    }

    [Fact]
    public void J02_PickingAModeKeepsItAndOpensTheBriefingAfter245Ms()
    {
        Load();
        // 0.2 s is still short of the 245 ms delay, so the mode list stays up.
        Type("click Offline", "wait 0.2");
        Assert.True(Shown("ModelSelect"));
        Type("wait 0.05");
        Assert.False(Shown("ModelSelect"));
        Assert.True(Shown("NormalRun"));
        Assert.Equal(OperationModel.Offline, ListenerFrameComponent.Instance.modelSelect.GetOperationModel());
    }

    [Fact]
    public void J03_BriefingIsTypedWithItsPauseThenShowsTheButtonsAndIsTypedAgainOnEachShow()
    {
        Load();
        // The first character appears at 0.245 s; 1.5 s later, at 0.145 s a character, 1.5 / 0.145
        // ≈ 10.3 gives 10 more, so 11 in all.
        Type("click InKind", "wait 0.245");
        Assert.Equal(1, Scene.Text("NormalRun/Background/ShowText").Length);
        Type("wait 1.5");
        Assert.Equal(11, Scene.Text("NormalRun/Background/ShowText").Length);
        Assert.False(Shown("NormalRun/Background/Btn"));
        Assert.True(Shown("Env"));
        Type("wait 30");
        string briefing = Scene.Text("NormalRun/Background/ShowText");
        // The hint must follow sixteen em spaces after the last full stop.
        Assert.EndsWith("。 " + new string('\u2003', 16) + "(点击确认按钮开始安全演练)", briefing);
        Assert.True(Shown("NormalRun/Background/Btn"));
        // Each sound runs once over the whole briefing: typing starts once and stops once, and the
        // narration starts once.
        Assert.Equal(1, Count("♪ 打字"));
        Assert.Equal(1, Count("♪ 00旁白"));
        Assert.Equal(1, Count("■ 打字"));

        // Shown again, it starts over: a character every 0.145 s, and 1.45 s before "(" (17 spaces go in there).
        Type("click Return", "wait 0.3", "click InKind", "wait 0.245");
        Assert.Equal(1, Scene.Text("NormalRun/Background/ShowText").Length);
        // For a briefing of 117 characters: 100 × 0.145 + 1.45 = 15.95 s until the buttons show.
        double typing = (briefing.Length - 17) * 0.145 + 1.45;
        // Invariant culture writes the wait with a dot whatever the test thread's culture is.
        Type(string.Format(CultureInfo.InvariantCulture, "wait {0}", typing - 0.1));
        Assert.False(Shown("NormalRun/Background/Btn"));
        Type("wait 0.2");
        Assert.True(Shown("NormalRun/Background/Btn"));
        Assert.Equal(briefing, Scene.Text("NormalRun/Background/ShowText"));
    }

    [Fact]
    public void J04_FocusSwapsSelectAndNoSelectOnNormalRunReportAndTheIcons()
    {
        // Focus must show the select state and hide the plain one, and losing focus must undo
        // both.
        void AssertHover(string button, string select, string noSelect)
        {
            Type("focus " + button);
            Assert.True(Shown(select));
            Assert.False(Shown(noSelect));
            Type("unfocus " + button);
            Assert.False(Shown(select));
            Assert.True(Shown(noSelect));
        }

        Load();
        Type("click InKind", "wait 20");
        AssertHover("Sure", "SureSelect", "SureNoSelect");
        AssertHover("Return", "ReturnSelect", "ReturnNoSelect");
        // Hand on brings up the icon menu so that icon 3 can take focus.
        Type("click Sure", "wait 0.3", "hand on");
        AssertHover("3Gam", "3/Hover", "3/Normal");
        // Waits past the 300 s idle limit of J10, after which Complete is expected to be
        // hoverable.
        Type("wait 310");
        // The select object under Report is looked up by a name that ends in a space.
        AssertHover("Complete", "Report/Background/CompleteSelect ", "CompleteNoSelect");
    }

    [Fact]
    public void J05_ReturnPlaysBothSoundsThenGoesBackToModesAndSavesThePlacement()
    {
        Load();
        Type("click InKind", "wait 20", "move Env 4 5 6");
        // Only the output written from Return on is checked.
        int before = Output.Length;
        Type("click Return", "wait 0.2");
        // Carriage returns are dropped so that the check also holds where WriteLine ends lines
        // with "\r\n".
        Assert.EndsWith("♪ 按钮按下\n♪ 按钮松开\n", Output.Substring(before).Replace("\r", ""));
        Assert.True(Shown("NormalRun"));
        Type("wait 0.05");
        Assert.False(Shown("NormalRun"));
        Assert.True(Shown("ModelSelect"));
        // Three position values, then three zeros and three ones, which match Env's untouched
        // angles and its default scale.
        Assert.Equal("4,5,6,0,0,0,1,1,1", PlayerPrefs.GetString("EnvMoveData"));
    }

    [Fact]
    public void J06_SureStartsTheCountdownPlaysStepZeroAndShowsIntercom()
    {
        StartDrill("InKind");
        Assert.False(Shown("NormalRun"));
        Assert.True(Shown("Intercom"));
        Assert.Equal("倒计时：30:00", Scene.Text(IntercomText));
        Assert.Equal(1, Count("【第1步："));
        Assert.Equal(0, Scene.StepController.stepIndex);
    }

    [Fact]
    public void J07_PalmUpMenuShowsOnlyWhileEnvIsActiveAndHidesWhenTheLastHandIsLost()
    {
        Load();
        // A hand before any mode is picked must not open the menu, because Env is not yet active.
        Type("hand on");
        Assert.False(Shown("IconManager"));
        Type("hand off", "click InKind", "wait 0.3", "hand on");
        Assert.True(Shown("IconManager"));
        Type("hand off");
        Assert.False(Shown("IconManager"));
    }

    [Fact]
    public void J08_AWrongIconLeavesTheStepAReleaseOffTheButtonIsIgnoredAndTheRightIconMovesOn()
    {
        StartDrill("InKind");
        // The blink is expected to begin 3 s after Sure, to be on Blink1 at 3.0 s and to switch to
        // Blink2 by 3.25 s.
        Type("hand on", "wait 2.9");
        Assert.False(Shown("3/Blink1") || Shown("3/Blink2"));
        Type("wait 0.1");
        Assert.True(Shown("3/Blink1"));
        Type("wait 0.25");
        Assert.False(Shown("3/Blink1"));
        Assert.True(Shown("3/Blink2"));

        Type("click 5Gam", "wait 0.3");
        Assert.Equal(0, Scene.StepController.stepIndex);

        int before = Output.Length;
        // The button loses focus before it is released, so no release sound and no step change may
        // follow.
        Type("focus 3Gam", "press 3Gam", "unfocus 3Gam", "release 3Gam", "wait 0.3");
        Assert.DoesNotContain("按钮松开", Output.Substring(before));
        Assert.Equal(0, Scene.StepController.stepIndex);

        // Touch both presses and releases, which moves the drill to the second step.
        Type("touch 3Gam", "wait 0.3");
        Assert.Equal(1, Scene.StepController.stepIndex);
        Type("wait 0.5");
        Assert.False(Shown("3/Blink1") || Shown("3/Blink2"));
        Assert.Equal(1, Count("【第2步："));
    }

    [Fact]
    public void J09_InKindShowsTheCountdownAndOfflineTheSumOfTheScores()
    {
        StartDrill("InKind");
        Type("wait 10");
        Assert.Equal("倒计时：29:50", Scene.Text(IntercomText));
        Assert.Equal("倒计时：29:50", Scene.Text(ReportText));

        StartDrill("Offline");
        // Scores are written straight into the list: 5 + 3 = 8 must show within 0.1 s.
        Scene.StepController.scoreList[0] = 5;
        Scene.StepController.scoreList[7] = 3;
        Type("wait 0.1");
        Assert.Equal("当前分数：8", Scene.Text(IntercomText));
        Assert.Equal("当前分数：8", Scene.Text(ReportText));
    }

    [Fact]
    public void J10_IdleFor300sHaltsTheStepAndPlaysMishandledOnceAndAnyClickResetsTheCount()
    {
        StartDrill("InKind");
        // A wrong click at 250 s restarts the idle count, so 100 s later, 350 s in all, nothing
        // has been mishandled yet.
        Type("hand on", "wait 250", "click 5Gam", "wait 100");
        Assert.Equal(0, Count("处置不当"));
        // 350 s after the click passes 300 s, so exactly one mishandled log is expected.
        Type("wait 250");
        Assert.Equal(1, Count("【处置不当"));
        // A right icon clicked after the halt must neither advance the step nor log a second
        // mishandling.
        Type("click 3Gam", "wait 400");
        Assert.Equal(1, Count("【处置不当"));
        Assert.Equal(0, Scene.StepController.stepIndex);
        Assert.Equal(0, Count("【第2步："));
    }

    [Fact]
    public void J11_InKindExamTimeEndsAfter1800sAndStopsTheCountdownWhileOfflineHasNoExamClock()
    {
        StartDrill("InKind");
        Type("hand on");
        // 8 × 250 s = 2000 s with a click every 250 s keeps idle under 300 s, so the 1800 s exam
        // limit ends the drill first.
        for (int i = 0; i < 8; i++)
        {
            Type("wait 250", "click 5Gam");
        }
        Assert.Equal("考试时间结束", Scene.Text("HintText"));
        Assert.Equal(Color.red, Scene.Find("HintText").GetComponent<Text>().color);
        Assert.Equal("倒计时：00:00", Scene.Text(IntercomText));

        StartDrill("Offline");
        // 1900 s is past 1800 s, yet Offline must leave the hint empty.
        Type("wait 1900");
        Assert.Equal("", Scene.Text("HintText"));
    }

    [Fact]
    public void J12_TheClosingActionShowsTheReportWithTheLastTextAndNothingReadsPastTheLastStep()
    {
        StartDrill("InKind");
        Type("hand on");
        PlayAllSteps();
        Assert.True(Shown("Report"));
        Assert.False(Shown("Intercom"));
        string last = Scene.Text(ReportText);
        // Between 29:40 and 29:49 left means the whole drill took 11 to 20 s.
        Assert.StartsWith("倒计时：29:4", last);
        Assert.Equal(Scene.Text(IntercomText), last);
        // A click after the last step may change nothing and throw nothing.
        Type("click 3Gam", "wait 5");
        Assert.Equal(last, Scene.Text(ReportText));
        Assert.DoesNotContain("Exception", Output);
    }

    [Fact]
    public void J13_CompleteEndsTheDrillPlaysMinusOneClearsTheGraphAndWorksOnEveryReport()
    {
        StartDrill("Offline");
        Type("hand on", "move Env 7 8 9");
        PlayAllSteps();
        Type("click Complete", "wait 0.3");
        Assert.False(Shown("Report"));
        Assert.True(Shown("ModelSelect"));
        Assert.Equal(1, Count("【演练已退出"));
        // Once the graph is cleared, the first action's name finds nothing.
        Assert.Null(VisualizationExtensionManager.Instance.GetAction("0"));
        Assert.Equal("7,8,9,0,0,0,1,1,1", PlayerPrefs.GetString("EnvMoveData"));
        Assert.DoesNotContain("Exception", Output);

        // The report wires its button again on its next show.
        Type("click InKind", "wait 20", "click Sure", "wait 310", "click Complete", "wait 0.3");
        Assert.True(Shown("ModelSelect"));
        Assert.Equal(2, Count("【演练已退出"));
    }

    [Fact]
    public void J14_LeavingTheSceneUnwiresTheIconsAndTheHandStopsTheBlinkAndClearsTheGraph()
    {
        StartDrill("InKind");
        Type("hand on", "wait 3.1", "quit");
        // Records the blink state at quit, which must then stay frozen.
        bool[] blink = { Shown("3/Blink1"), Shown("3/Blink2") };
        // After quit, focus must leave the icon in Normal, and losing the hand must neither hide
        // the menu nor move the blink.
        Type("focus 3Gam", "hand off", "wait 0.25");
        Assert.True(Shown("3/Normal"));
        Assert.True(Shown("IconManager"));
        Assert.Equal(blink, new[] { Shown("3/Blink1"), Shown("3/Blink2") });
        Assert.Null(VisualizationExtensionManager.Instance.GetAction("0"));
    }

    [Fact]
    public void J15_MrtkButtonListenerKeepsOneHandlerPerEventRestoresInactiveObjectsAndNeedsFocusThenPress()
    {
        Load();
        GameObject button = new GameObject("Button", typeof(Interactable), typeof(PressableButtonHoloLens2));
        Interactable interactable = button.GetComponent<Interactable>();
        PressableButtonHoloLens2 pressable = button.GetComponent<PressableButtonHoloLens2>();
        interactable.InteractableEvents.Add(new InteractableEvent { Receiver = new InteractableOnFocusReceiver() });
        interactable.InteractableEvents.Add(new InteractableEvent { Receiver = new InteractableOnPressReceiver() });
        // The button is inactive before wiring, and it must stay so afterwards.
        button.SetActive(false);
        string calls = "";
        MRTKButtonListener.AddListener(interactable, pressable, () => calls += "a", null, () => calls += "b");
        // A second AddListener replaces the first, so only "A" and "B" run.
        MRTKButtonListener.AddListener(interactable, pressable, () => calls += "A", null, () => calls += "B");
        Assert.False(button.activeSelf);
        interactable.ReceiveFocus(true);
        pressable.Touch();
        Assert.Equal("AB", calls);

        // Removing with new, unrelated delegates must still silence the button.
        MRTKButtonListener.RemoveListener(interactable, pressable, () => { }, null, () => { });
        interactable.ReceiveFocus(false);
        interactable.ReceiveFocus(true);
        pressable.Touch();
        Assert.Equal("AB", calls);

        // With the press receiver first, AddListener is expected to fail with a cast error, since
        // it needs focus then press.
        interactable.InteractableEvents.Reverse();
        Assert.Throws<InvalidCastException>(() => MRTKButtonListener.AddListener(interactable, pressable, () => { }));
    }
}
