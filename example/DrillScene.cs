// The example host does the engine's part: it builds the scene that the scripts look up, sets what the
// inspector would, runs the frame loop on the simulated clock and passes the trainee's typed input to the
// MRTK stand-ins. The tests use this same scene.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using DltFramework;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Utilities;
using Microsoft.MixedReality.Toolkit.Utilities.Solvers;
using UnityEngine;
using UnityEngine.UI;
using Visualization;

/// <summary>
/// The constructor builds the whole scene and runs the first frame, so the framework has started
/// when it returns. Execute then turns each typed command into time passing, hand tracking changes,
/// button gestures, moves or a printed state, all through the shared EngineLoop.
/// </summary>
public class DrillScene
{
    // What each step of the drill is; the icon to pick for it is the same place in IconList.
    private static readonly string[] Steps = { "发现泄漏起火，立即报警", "停泵并关闭泵出口阀门", "启用消防炮灭火", "将受伤人员移至安全区并急救" };
    /// <summary>
    /// It has four entries, one per step, and each value names one of the icon objects "1" to "12"
    /// built in the constructor.
    /// </summary>
    public static readonly int[] IconList = { 3, 7, 10, 1 };

    /// <summary>
    /// Every Entity call adds its object here, so the scripts can find it by name through
    /// EntityFrameComponent.
    /// </summary>
    private readonly EntityFrameComponent _entities;
    /// <summary>
    /// Holds the hand state last sent to the palm constraint. Hand fires an event only when this
    /// changes, so repeating "hand on" does not detect the hand twice.
    /// </summary>
    private bool _handTracked;

    public DrillScene()
    {
        // Reset empties the loop's objects, scripts, coroutines and delays and sets the clock to
        // zero. A second DrillScene on the same thread therefore starts from an empty scene.
        EngineLoop.Reset();
        // Each framework component runs Awake as it is added and sets its static Instance.
        // FrameworkStart.Start waits until the first frame.
        GameObject root = new GameObject("DltFramework", typeof(ListenerFrameComponent), typeof(EntityFrameComponent), typeof(AudioFrameComponent), typeof(FrameworkStart));
        _entities = root.GetComponent<EntityFrameComponent>();
        // These are the names the scripts pass to PlayEffectAudio, which picks a clip by its name.
        foreach (string clipName in new[] { "打字", "00旁白", "按钮按下", "按钮松开" })
        {
            root.GetComponent<AudioFrameComponent>().audioClipList.Add(new AudioClip { name = clipName });
        }
        // All scene components share one object, and the AudioSource on it is what
        // ButtonAudioSceneComponent caches in StartComponent.
        GameObject components = new GameObject("SceneComponents", typeof(IconMenuControllerComponent), typeof(StepControllerSceneComponent), typeof(MeshOutlineSceneComponent),
            typeof(NormalRunSceneComponent), typeof(ButtonAudioSceneComponent), typeof(EnvMoveSceneComponent), typeof(AudioSource));
        StepController = components.GetComponent<StepControllerSceneComponent>();
        // The icon list and step graph are set before the first frame, when FrameworkStart.Start
        // calls each StartComponent.
        StepController.iconList.AddRange(IconList);
        StepController.graph = BuildGraph();
        components.GetComponent<MeshOutlineSceneComponent>().outlineWidth = 0.005f;

        // Windows start inactive, and FrameworkStart still finds them because it includes inactive
        // objects. Only firstWindow is then shown. Every path built under a window must exist
        // before the first frame, because BindUi resolves it with transform.Find during
        // InitWindow.
        GameObject modelSelect = Window<ModelSelect>("ModelSelect");
        root.GetComponent<FrameworkStart>().firstWindow = modelSelect.GetComponent<ModelSelect>();
        // These paths are the ones ModelSelect.InitView binds, each giving both the Interactable
        // and the PressableButtonHoloLens2 from one object.
        Button(modelSelect, "Background/InKind");
        Button(modelSelect, "Background/Offline");
        GameObject normalRun = Window<NormalRun>("NormalRun");
        Add(normalRun, "Background", typeof(AudioSource));
        Add(normalRun, "Background/ShowText", typeof(Text), typeof(AudioSource));
        SelectableButton(normalRun, "Background/Btn/Sure");
        SelectableButton(normalRun, "Background/Btn/Return");
        Add(Window<Intercom>("Intercom"), "Background/TimeOrScoreText", typeof(Text));
        GameObject report = Window<Report>("Report");
        // The Select image path is given explicitly here instead of the default path plus
        // "Select".
        SelectableButton(report, "Background/Complete", "Background/CompleteSelect ");
        Add(report, "Background/endText", typeof(Text));

        // Env starts hidden. EnvMoveSceneComponent restores its saved transform at start, and Show
        // reports it.
        Entity(null, "Env").SetActive(false);
        // Hand invokes the palm constraint's detected and lost events on this object.
        GameObject iconMenu = Entity(null, "IconMenu", typeof(HandConstraintPalmUp));
        GameObject iconManager = Entity(iconMenu, "IconManager");
        // Icon n gets an object "n" with four image children, of which only Normal is active, plus
        // a sibling button "nGam". For example, icon 3 gives "3/Blink1" and "3Gam", which Show and
        // the input commands use by those names.
        for (int icon = 1; icon <= 12; icon++)
        {
            GameObject iconImages = Entity(iconManager, icon.ToString());
            foreach (string image in new[] { "Normal", "Blink1", "Blink2", "Hover" })
            {
                Add(iconImages, image, typeof(Image)).SetActive(image == "Normal");
            }
            // A null path makes the entity itself the button.
            Button(Entity(iconManager, icon + "Gam"), null);
        }
        Entity(null, "HintText", typeof(Text));
        // These outline objects are plain scene objects and are not added to entityList.
        foreach (string outline in new[] { "Tank", "Pump", "rk_Arrow" })
        {
            new GameObject(outline, typeof(MeshOutline));
        }
        // The first frame: the framework starts.
        EngineLoop.Advance(0);
    }

    public StepControllerSceneComponent StepController { get; }

    // The object at "name/child/…", where name is any object of the scene.
    public GameObject Find(string path)
    {
        // The path is split at the first slash into an object name and the rest. For example,
        // "NormalRun/Background/ShowText" gives "NormalRun" and "Background/ShowText".
        string[] names = path.Split('/', 2);
        // Inactive objects are searched too, and the first object with the name wins. If no object
        // has that name, the whole lookup gives null.
        Transform first = UnityEngine.Object.FindObjectsOfType<Transform>(true).FirstOrDefault(obj => obj.name == names[0]);
        return (names.Length == 1 ? first : first?.Find(names[1]))?.gameObject;
    }

    public string Text(string path)
    {
        // The path must lead to an object that has a Text component.
        return Find(path).GetComponent<Text>().text;
    }

    // One line of the trainee's input; false once the scene has ended.
    public bool Execute(string line)
    {
        // The line is split into a command and the rest at most. For example, "move Env 0 1 2"
        // gives "move" and "Env 0 1 2", and a blank line gives no words and does nothing.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words.Length == 0 ? "" : words[0])
        {
            case "":
                break;
            case "wait":
                // The number is parsed in invariant culture, so "0.5" works in any locale. A
                // non-number throws FormatException, which Program reports as bad input.
                EngineLoop.Advance(double.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "hand":
                // Any argument other than "on" counts as losing the hand.
                Hand(argument == "on");
                break;
            case "focus":
            case "unfocus":
            case "press":
            case "release":
            case "click":
            case "touch":
                Input(words[0], argument);
                break;
            case "move":
                // The rest must be a path and three numbers. Fewer numbers throw
                // IndexOutOfRangeException when the position is built, which Program reports as
                // bad input.
                Move(argument.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                break;
            case "show":
                Show();
                break;
            case "quit":
                // EndScene calls OnDestroy, through which FrameworkStart runs every EndComponent.
                // Returning false ends Program's input loop.
                EngineLoop.EndScene();
                return false;
            default:
                Console.WriteLine("unknown input: " + line);
                break;
        }
        return true;
    }

    private void Hand(bool detected)
    {
        // An unchanged state sends no event.
        if (detected == _handTracked)
        {
            return;
        }
        _handTracked = detected;
        // A first detection invokes OnFirstHandDetected, and a loss invokes OnLastHandLost.
        HandConstraintPalmUp palm = Find("IconMenu").GetComponent<HandConstraintPalmUp>();
        (detected ? palm.OnFirstHandDetected : palm.OnLastHandLost).Invoke();
    }

    private void Move(string[] words)
    {
        GameObject target = Find(words[0]);
        if (target == null)
        {
            Console.WriteLine("no object at: " + words[0]);
            return;
        }
        // Only the first three numbers are used, and any beyond them are ignored.
        float[] position = Array.ConvertAll(words.Skip(1).ToArray(), value => float.Parse(value, CultureInfo.InvariantCulture));
        target.transform.localPosition = new Vector3(position[0], position[1], position[2]);
    }

    private void Input(string gesture, string path)
    {
        GameObject button = Find(path);
        // A gesture needs an object with an Interactable that is active in the hierarchy. A button
        // in a hidden window cannot be used, as on the device.
        if (button == null || button.GetComponent<Interactable>() == null)
        {
            Console.WriteLine("no button at: " + path);
            return;
        }
        if (!button.activeInHierarchy)
        {
            Console.WriteLine("not shown: " + path);
            return;
        }
        Interactable interactable = button.GetComponent<Interactable>();
        // "press" and "release" map to ReceivePress(true) and ReceivePress(false). A click is
        // focus, press, then release, so the button still has focus at release, which
        // ModelSelect's release handler requires. Focus is left on after a click.
        switch (gesture)
        {
            case "touch":
                button.GetComponent<PressableButtonHoloLens2>().Touch();
                return;
            case "focus":
            case "unfocus":
                interactable.ReceiveFocus(gesture == "focus");
                return;
            case "click":
                interactable.ReceiveFocus(true);
                interactable.ReceivePress(true);
                interactable.ReceivePress(false);
                return;
            default:
                interactable.ReceivePress(gesture == "press");
                return;
        }
    }

    private void Show()
    {
        // Windows are listed by their own active flag, in the order the scene search returns them.
        Console.WriteLine("windows: " + string.Join(", ", DataFrameComponent.Hierarchy_GetAllObjectsInScene<BaseWindow>().Where(window => window.gameObject.activeSelf).Select(window => window.name)));
        Console.WriteLine("NormalRun: " + Text("NormalRun/Background/ShowText"));
        Console.WriteLine("Intercom: " + Text("Intercom/Background/TimeOrScoreText"));
        Console.WriteLine("Report: " + Text("Report/Background/endText"));
        Console.WriteLine("HintText: " + Text("HintText"));
        // An icon counts as blinking when either of its two blink images is active. The result is
        // listed by icon number from 1 to 12.
        string blinking = string.Join(", ", Enumerable.Range(1, 12).Where(icon => Find(icon + "/Blink1").activeSelf || Find(icon + "/Blink2").activeSelf));
        Console.WriteLine("icon menu: " + (Find("IconManager").activeInHierarchy ? "shown" : "hidden") + "; blinking: " + (blinking == "" ? "none" : blinking));
        // The mode is read through the event center from ModelSelect, and it shows InKind until a
        // mode button is released.
        Console.WriteLine("mode: " + ListenerFrameComponent.Instance.modelSelect.GetOperationModel());
        // Env's transform is printed even while it is hidden.
        Transform env = Find("Env").transform;
        Console.WriteLine("Env: " + (env.gameObject.activeSelf ? "shown" : "hidden") + " at " + Format(env.localPosition) + ", rotation " + Format(env.localEulerAngles) + ", scale " + Format(env.localScale));
    }

    private static string Format(Vector3 vector)
    {
        // Invariant culture keeps the decimal point as "." in the printed state in any locale.
        return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", vector.x, vector.y, vector.z);
    }

    #region 场景
    /// <summary>
    /// Each window gets the BaseWindowGenerateScripts marker that the window classes require, and
    /// it starts inactive.
    /// </summary>
    private GameObject Window<T>(string windowName) where T : BaseWindow
    {
        GameObject window = new GameObject(windowName, typeof(BaseWindowGenerateScripts), typeof(T));
        window.SetActive(false);
        return window;
    }

    private GameObject Entity(GameObject parent, string entityName, params Type[] components)
    {
        GameObject entity = new GameObject(entityName, components);
        // A null parent leaves the entity at the scene root.
        entity.transform.SetParent(parent?.transform);
        _entities.entityList.Add(entity);
        return entity;
    }

    // The object at path under parent, made with whatever of the path is missing.
    private static GameObject Add(GameObject parent, string path, params Type[] components)
    {
        // The path is walked one name at a time, reusing children that exist and creating the
        // missing ones. Components go only on the last object. For example, after "Background"
        // exists, "Background/ShowText" reuses it and adds ShowText beneath it.
        foreach (string childName in path.Split('/'))
        {
            Transform child = parent.transform.Find(childName);
            if (child == null)
            {
                child = new GameObject(childName).transform;
                child.SetParent(parent.transform);
            }
            parent = child.gameObject;
        }
        foreach (Type type in components)
        {
            parent.AddComponent(type);
        }
        return parent;
    }

    // An MRTK button: a focus receiver at [0], a press receiver at [1], and the HoloLens 2 pressable button.
    private static void Button(GameObject parent, string path)
    {
        GameObject button = path == null ? parent : Add(parent, path);
        button.AddComponent<PressableButtonHoloLens2>();
        Interactable interactable = button.AddComponent<Interactable>();
        interactable.InteractableEvents.Add(new InteractableEvent { Receiver = new InteractableOnFocusReceiver() });
        interactable.InteractableEvents.Add(new InteractableEvent { Receiver = new InteractableOnPressReceiver() });
    }

    // A button with its Select image (hidden) and NoSelect image beside it.
    private static void SelectableButton(GameObject window, string path, string selectPath = null)
    {
        // By default, the Select and NoSelect images are siblings named after the button. For
        // example, "Background/Btn/Sure" gives "Background/Btn/SureSelect", which starts hidden,
        // and "Background/Btn/SureNoSelect".
        Button(window, path);
        Add(window, selectPath ?? path + "Select", typeof(Image)).SetActive(false);
        Add(window, path + "NoSelect", typeof(Image));
    }
    #endregion

    #region 步骤图
    /// <summary>
    /// Steps 0 to 3 are keyed "0" to "3", and each logs its text with its step number counted from
    /// 1, then waits 3 s. Key "4", equal to Steps.Length, is completion. Key "-1" is quitting. The
    /// last key is improper handling. Completion and improper handling both show the report after 2
    /// s.
    /// </summary>
    private static VisualizationGraph BuildGraph()
    {
        VisualizationGraph graph = new VisualizationGraph();
        for (int step = 0; step < Steps.Length; step++)
        {
            graph.actions[step.ToString()] = Say("第" + (step + 1) + "步：" + Steps[step], 3f, null);
        }
        graph.actions[Steps.Length.ToString()] = Say("全部步骤完成，演练结束", 2f, ShowReport);
        graph.actions["-1"] = Say("演练已退出，现场复位", 1f, null);
        graph.actions["处置不当"] = Say("处置不当：长时间没有操作", 2f, ShowReport);
        return graph;
    }

    /// <summary>
    /// The graph stores a factory rather than an enumerator, so each run of an action gets a fresh
    /// one. An IEnumerator can only be walked once.
    /// </summary>
    private static Func<IEnumerator> Say(string text, float seconds, Action then)
    {
        return () => Saying(text, seconds, then);
    }

    private static IEnumerator Saying(string text, float seconds, Action then)
    {
        Debug.Log("【" + text + "】");
        // The wait is in simulated seconds, and the callback runs only once wait commands have
        // moved the clock past it.
        yield return new WaitForSeconds(seconds);
        then?.Invoke();
    }

    private static void ShowReport()
    {
        // The report window is shown through its event rather than by a direct reference.
        ListenerFrameComponent.Instance.report.ShowThisViewEvent();
    }
    #endregion
}
