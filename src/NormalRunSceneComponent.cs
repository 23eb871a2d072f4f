/*
 * A scene component whose start and end hooks do nothing.
 */
using DltFramework;


//常规操作
public class NormalRunSceneComponent : SceneComponent
{
    public override void EndComponent()
    {
    }

    public override void StartComponent()
    {
    }

}
