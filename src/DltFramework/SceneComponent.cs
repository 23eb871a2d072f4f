/*
 * Base class for the scene's logic components, with FrameworkStart driving their start and end. It
 * forwards entity lookups to EntityFrameComponent. It also runs named timed tasks as coroutines on
 * its own object, keeping one running coroutine per name in the task table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DltFramework
{
    /// <summary>
    /// 场景组件：由启动类调用 StartComponent，场景结束时调用 EndComponent
    /// </summary>
    public abstract class SceneComponent : MonoBehaviour
    {
        //任务名 → 任务协程
        private readonly Dictionary<string, Coroutine> _tasks = new Dictionary<string, Coroutine>();

        public abstract void StartComponent();

        public abstract void EndComponent();

        protected T GetEntity<T>(string entityName) where T : Component
        {
            return EntityFrameComponent.Instance.GetEntity<T>(entityName);
        }

        protected void DisplayEntity(bool isShow, string entityName)
        {
            EntityFrameComponent.Instance.DisplayEntity(isShow, entityName);
        }

        protected bool GetEntityState(string entityName)
        {
            return EntityFrameComponent.Instance.GetEntityState(entityName);
        }

        #region 定时任务
        /// <summary>
        /// 添加任务：每隔 interval 秒执行一次 onTick，共 count 次，0 为不限次数；同名任务先被替换
        /// </summary>
        protected void AddTask(string taskName, float interval, int count, Action onStart, Action onEnd, Action onTick)
        {
            // Stops any task already under this name first, so a name never runs two coroutines at
            // once.
            DeleteTask(taskName);
            // StartCoroutine runs the task up to its first wait at once, so onStart has already
            // run when AddTask returns.
            _tasks[taskName] = StartCoroutine(Task(interval, count, onStart, onEnd, onTick));
        }

        /// <summary>
        /// 删除任务，没有该任务时什么也不做
        /// </summary>
        protected void DeleteTask(string taskName)
        {
            // A name that is unknown or already deleted is simply ignored.
            if (_tasks.TryGetValue(taskName, out Coroutine task))
            {
                StopCoroutine(task);
                _tasks.Remove(taskName);
            }
        }

        /// <summary>
        /// onStart runs first, then onTick after each interval, then onEnd after the last tick. For
        /// example, interval 1 and count 3 tick at 1 s, 2 s and 3 s, and onEnd follows at 3 s. A
        /// count of 0 ticks until the task is deleted, and onEnd does not run then. A negative
        /// count skips the loop and goes straight to onEnd.
        /// </summary>
        private IEnumerator Task(float interval, int count, Action onStart, Action onEnd, Action onTick)
        {
            onStart?.Invoke();
            for (int i = 0; count == 0 || i < count; i++)
            {
                yield return new WaitForSeconds(interval);
                onTick?.Invoke();
            }
            onEnd?.Invoke();
        }
        #endregion
    }
}
