using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scene through typed input, with its own output and its own saved placement.
public abstract class DrillTest : IDisposable
{
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _output = new StringWriter();
    private readonly string _prefs = Path.Combine(Path.GetTempPath(), "drill-prefs-" + Guid.NewGuid());

    protected DrillTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", _prefs);
        Console.SetOut(_output);
    }

    protected DrillScene Scene { get; private set; }

    protected string Output
    {
        get { return _output.ToString(); }
    }

    // Loaded in the test method, so that the frame loop's SynchronizationContext is the test thread's.
    protected void Load()
    {
        Scene = new DrillScene();
    }

    protected void Type(params string[] lines)
    {
        foreach (string line in lines)
        {
            Scene.Execute(line);
        }
    }

    protected bool Shown(string path)
    {
        return Scene.Find(path).activeInHierarchy;
    }

    // A mode picked, the briefing typed out, Sure released: the drill has just started.
    protected void StartDrill(string mode)
    {
        Load();
        Type("click " + mode, "wait 20", "click Sure", "wait 0.3");
    }

    // Each step's icon picked once its action has played; then the closing action shows the report.
    protected void PlayAllSteps()
    {
        foreach (int icon in DrillScene.IconList)
        {
            Type("wait 3", "click " + icon + "Gam", "wait 0.3");
        }
        Type("wait 2.5");
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        if (Directory.Exists(_prefs))
        {
            Directory.Delete(_prefs, true);
        }
    }
}
