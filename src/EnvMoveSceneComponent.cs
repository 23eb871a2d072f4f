/*
 * Keeps where the trainee has placed the Env entity across runs, using PlayerPrefs. StartComponent
 * restores a saved placement at start. SaveEnvMoveData, reached by name through the event center,
 * writes the current one.
 */
using DltFramework;
using System;
using System.Globalization;
using UnityEngine;

//场景摆放位置的保存与恢复
public class EnvMoveSceneComponent : SceneComponent
{
    private const string EnvMoveDataKey = "EnvMoveData";

    /// <summary>
    /// 有保存过的位置时，把 Env 放回原处
    /// </summary>
    public override void StartComponent()
    {
        // With nothing saved, Env keeps the transform it has in the scene.
        if (!PlayerPrefs.HasKey(EnvMoveDataKey))
        {
            return;
        }
        // The stored text is nine comma-separated numbers in invariant culture: position x, y, z,
        // then Euler rotation, then scale. For example, "0,1,2,0,90,0,1,1,1" places Env at (0, 1,
        // 2), turned 90 degrees about y, at scale 1. Reading uses the same culture that
        // SaveEnvMoveData writes with, so the decimal point survives any locale.
        float[] data = Array.ConvertAll(PlayerPrefs.GetString(EnvMoveDataKey).Split(','), value => float.Parse(value, CultureInfo.InvariantCulture));
        Transform env = GetEntity<Transform>("Env");
        env.localPosition = new Vector3(data[0], data[1], data[2]);
        env.localEulerAngles = new Vector3(data[3], data[4], data[5]);
        env.localScale = new Vector3(data[6], data[7], data[8]);
    }

    public override void EndComponent()
    {
    }

    /// <summary>
    /// 保存 Env 的位置、旋转与缩放
    /// </summary>
    [AddListenerEvent]
    private void SaveEnvMoveData()
    {
        Transform env = GetEntity<Transform>("Env");
        float[] data =
        {
            env.localPosition.x, env.localPosition.y, env.localPosition.z,
            env.localEulerAngles.x, env.localEulerAngles.y, env.localEulerAngles.z,
            env.localScale.x, env.localScale.y, env.localScale.z
        };
        // The order here must match the indices read back in StartComponent.
        PlayerPrefs.SetString(EnvMoveDataKey, string.Join(",", Array.ConvertAll(data, value => value.ToString(CultureInfo.InvariantCulture))));
    }
}
