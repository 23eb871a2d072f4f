/*
 * Applies a single outline width to every MeshOutline in the scene when the scene component
 * starts. Objects whose name contains "rk" are pinned to the minimum width of 0.001 instead.
 */
using DltFramework;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine;

public class MeshOutlineSceneComponent : SceneComponent
{
    /// <summary>
    /// Range limits only the inspector slider; code can still assign values outside 0.001 to 1.
    /// </summary>
    [Range(0.001f,1f)]
    public float outlineWidth = 0.001f;
    public override void StartComponent()
    {
        foreach (var meshOutline in DataFrameComponent.Hierarchy_GetAllObjectsInScene<MeshOutline>())
        {
            // This is a plain substring test, so any name containing "rk" anywhere takes the fixed
            // width.
            if (!meshOutline.gameObject.name.Contains("rk"))
            {
                meshOutline.OutlineWidth = outlineWidth;
            }
            else
            {
                meshOutline.OutlineWidth = 0.001f;
            }
        }
    }
    public override void EndComponent()
    {
    }

}
