// Stand-in for UniTask (Cysharp.Threading.Tasks), which no registry here serves: only UniTask.Delay,
// which resumes on the frame loop once the simulated clock has passed the delay.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class UniTask
    {
        public static Task Delay(TimeSpan delayTimeSpan)
        {
            return EngineLoop.Delay(delayTimeSpan.TotalSeconds);
        }
    }
}
