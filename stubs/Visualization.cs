// Stand-in for the Visualization step graph: a graph is a ScriptableObject of named actions, filled by the
// example host as the graph editor would fill it; each action runs its steps (waits and callbacks) on the
// frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using QFramework;
using UnityEngine;

namespace Visualization
{
    public class VisualizationGraph : ScriptableObject
    {
        // Action name → the steps it runs, as a coroutine.
        public Dictionary<string, Func<IEnumerator>> actions = new Dictionary<string, Func<IEnumerator>>();
    }

    public class VisualizationExtensionManager
    {
        public static readonly VisualizationExtensionManager Instance = new VisualizationExtensionManager();

        private readonly Dictionary<string, GraphAction> _actions = new Dictionary<string, GraphAction>();

        // Registering a graph again replaces its actions by name.
        public void RegisterAction(VisualizationGraph graph)
        {
            foreach (KeyValuePair<string, Func<IEnumerator>> action in graph.actions)
            {
                _actions[action.Key] = new GraphAction(action.Value);
            }
        }

        public IAction GetAction(string actionName)
        {
            return _actions.TryGetValue(actionName, out GraphAction action) ? action : null;
        }

        // Starts the action from its beginning, even when it already runs.
        public void GetAndStart(string actionName)
        {
            ((GraphAction)GetAction(actionName))?.Start();
        }

        public void Clear()
        {
            _actions.Clear();
        }

        private sealed class GraphAction : IAction
        {
            private readonly Func<IEnumerator> _steps;
            private Coroutine _running;

            public GraphAction(Func<IEnumerator> steps)
            {
                _steps = steps;
            }

            public ActionStatus Status { get; private set; }
            public bool Paused { get; set; }

            public void Start()
            {
                if (_running != null)
                {
                    EngineLoop.StopCoroutine(_running);
                }
                Paused = false;
                Status = ActionStatus.Started;
                _running = EngineLoop.StartCoroutine(Run(_steps()), null);
            }

            // Halts between steps while Paused.
            private IEnumerator Run(IEnumerator steps)
            {
                while (true)
                {
                    if (Paused)
                    {
                        yield return null;
                    }
                    else if (steps.MoveNext())
                    {
                        yield return steps.Current;
                    }
                    else
                    {
                        break;
                    }
                }
                Status = ActionStatus.Finished;
            }
        }
    }
}
