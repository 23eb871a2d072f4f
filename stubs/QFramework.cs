// Stand-in for QFramework's action interface, on which the step graph's actions stand.
namespace QFramework
{
    public enum ActionStatus
    {
        NotStart,
        Started,
        Finished
    }

    public interface IAction
    {
        ActionStatus Status { get; }
        bool Paused { get; set; }
    }
}
