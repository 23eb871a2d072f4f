/*
 * Drives the drill step by step. Each step plays a visualization action named by its index, then
 * highlights an icon and waits for the matching click. StartOperation resets the index, starts a
 * timer task and launches the step coroutine. In exam mode it also starts an exam clock. Update
 * shows the countdown or score every frame. It also triggers a fallback action when 300 timer
 * ticks pass without a click. IsClickRight sets the flag the coroutine waits on. EndOperation and
 * StopTask stop the timers and the running step.
 */
using DltFramework;
using Microsoft.MixedReality.Toolkit.Utilities.Solvers;
using QFramework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Visualization;

//循环检测的模块
public class StepControllerSceneComponent : SceneComponent
{
    [SerializeField]
    public List<int> iconList = new List<int>();

    public List<int> scoreList = new List<int>();

    public VisualizationGraph graph;
    //当前步数
    public int stepIndex = 0;
    //一步内点击的次数
    private int clickCount = 0;
    //点击后多少秒没有下一步指示，按照不当操作处理
    public int clickTime = 0;
    //记时
    private int time;

    private int testTime;
    private bool startTime;
    private bool isClickRight;
    Coroutine startNextStep;
    /// <summary>
    /// Holds the action of the current step, so it can be paused when the run ends or times out.
    /// </summary>
    IAction action;
    public override void StartComponent()
    {
        if (graph)
        {
            VisualizationExtensionManager.Instance.RegisterAction(graph);
        }
    }
    public override void EndComponent()
    {
        startTime = false;
        VisualizationExtensionManager.Instance.Clear();
    }

    /// <summary>
    /// 开始操作
    /// </summary>
    [AddListenerEvent]
    private void StartOperation()
    {
        if (graph)
        {
            VisualizationExtensionManager.Instance.RegisterAction(graph);
        }
        startTime = true;
        // 30 * 60 = 1800 seconds, which TimeTrans shows as 30:00.
        time = 30 * 60;
        AddTask("计时器", 1f, 0, null, null, () =>
        {
            // The idle count grows only while startTime is set, but the countdown drops on every
            // tick.
            if (startTime)
            {
                clickTime++;
            }
            time--;

        });
        // Each call appends 20 zeros, and GetTotalScore sums whatever entries the list holds.
        for (int i = 0; i < 20; i++)
        {
            scoreList.Add(0);
        }
        stepIndex = 0;

        StartNextStepEvent();
        if (ListenerFrameComponent.Instance.modelSelect.GetOperationModel() == OperationModel.InKind)
        {
            testTime = 0;
            AddTask("考试时间", 1f, 0, null, null, () =>
            {
                testTime++;
                // Once more than 1800 ticks pass, clearing startTime stops the idle count and the
                // on-screen timer. It also keeps the current step waiting forever for a correct
                // click.
                if (testTime > 30 * 60)
                {
                    EntityFrameComponent.Instance.GetEntity<Text>("HintText").text = "考试时间结束";
                    EntityFrameComponent.Instance.GetEntity<Text>("HintText").color = Color.red;

                    startTime = false;
                }
            });
        }
    }
    /// <summary>
    /// 操作结束
    /// </summary>
    [AddListenerEvent]
    private void EndOperation()
    {
        StopTask();
        if (action != null)
        {
            action.Paused = true;
        }
        if (startNextStep != null)
        {
            StopCoroutine(startNextStep);
        }
        // The closing "-1" action is started before Clear runs.
        VisualizationExtensionManager.Instance.GetAndStart("-1");
        VisualizationExtensionManager.Instance.Clear();
        DeleteTask("考试时间"); 
    }

    [AddListenerEvent]
    private void StopTask()
    {
        startTime = false;
        DeleteTask("计时器");
    }

    private void Update()
    {
        // Reaching 300 means 300 timer ticks passed without any IsClickRight call. The run then
        // stops and the improper-handling action plays instead of the next step.
        if (clickTime >= 300)
        {
            startTime = false;
            clickTime = 0;
            if (action != null)
            {
                action.Paused = true;
            }
            if (startNextStep != null)
            {
                StopCoroutine(startNextStep);
            }
            VisualizationExtensionManager.Instance.GetAndStart("处置不当");
        }
        if (startTime)
        {
            // Online and exam modes show the remaining time; offline mode shows the summed score.
            if (ListenerFrameComponent.Instance.modelSelect.GetOperationModel() != OperationModel.Offline)
            {
                ListenerFrameComponent.Instance.intercom.ShowTimeOrScore("倒计时：" + TimeTrans());
                ListenerFrameComponent.Instance.report.SetEndText("倒计时：" + TimeTrans());
            }
            else
            {
                ListenerFrameComponent.Instance.intercom.ShowTimeOrScore("当前分数：" + GetTotalScore().ToString());
                ListenerFrameComponent.Instance.report.SetEndText("当前分数：" + GetTotalScore().ToString());
            }
        }
    }
    [AddListenerEvent]
    private void StartNextStepEvent()
    {
        // Only one step coroutine may run, so any previous one is stopped first.
        if (startNextStep != null)
        {
            StopCoroutine(startNextStep);
        }
        // The check allows stepIndex == iconList.Count so that the closing action plays; that step
        // ends once its action finishes.
        if (stepIndex <= iconList.Count && startTime)
        {
            startNextStep = StartCoroutine(StartNextStep());
        }
    }

    IEnumerator StartNextStep()
    {
        // Step actions are looked up by the index as a string, so step 0 uses action "0".
        action = VisualizationExtensionManager.Instance.GetAction(stepIndex.ToString());
        VisualizationExtensionManager.Instance.GetAndStart(stepIndex.ToString());
        yield return new WaitUntil(() =>
        {
            return action.Status == ActionStatus.Finished;
        });
        // At the closing index there is no icon to click. For example, with iconList {3, 7},
        // actions "0" and "1" each wait for icons 3 and 7, and action "2" just plays and ends the
        // run.
        if (stepIndex == iconList.Count) yield break;
        clickCount = 0;
        // The icon entity is found by the expected id, so iconList[1] = 7 highlights the entity
        // named "7".
        ListenerFrameComponent.Instance.iconMenuControllerComponent.SetHighLightTask(GetEntity<Transform>(iconList[stepIndex].ToString()).gameObject, true);
        yield return new WaitUntil(() =>
        {
            // Progress waits both for a correct click and for the timer to be active.
            return isClickRight && startTime;
        });
        ListenerFrameComponent.Instance.iconMenuControllerComponent.StopHighLightTask();
        // The flag is cleared before advancing, so an earlier correct click cannot carry over to
        // the next step.
        isClickRight = false;
        stepIndex++;

        if (stepIndex <= iconList.Count)
        {
            // This starts a new coroutine for the next index in place of the current one.
            StartNextStepEvent();
        }
    }

    /// <summary>
    /// 返回是否正确
    /// </summary>
    [AddListenerEvent]
    private bool IsClickRight(int clickIndex)
    {
        // Any click counts as activity and resets the idle count, whether or not it is correct.
        clickTime = 0;
        clickCount++;
        // The bounds check makes clicks at the closing index, or past it, return false instead of
        // indexing out of range.
        return isClickRight = stepIndex < iconList.Count && clickIndex == iconList[stepIndex];
    }

    /// <summary>
    /// 获取总分
    /// </summary>
    [AddListenerEvent]
    int GetTotalScore()
    {
        int score = 0;
        foreach (int i in scoreList)
        {
            score += i;
        }

        return score;
    }

    string TimeTrans()
    {
        int minute = 0;
        int second = 0;
        // For example, time = 65 gives minute 1 and second 5, which formats as "01:05".
        minute = time / 60;
        second = time % 60;
        return minute.ToString("D2") + ":" + second.ToString("D2");
    }
}
