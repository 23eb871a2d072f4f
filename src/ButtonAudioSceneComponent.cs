/*
 * Plays the button press and release sounds on the AudioSource of its own object, cached in
 * StartComponent. Other code reaches both private methods by name through the event center, as
 * ModelSelect does.
 */
using DltFramework;
using UnityEngine;

//按钮音效
public class ButtonAudioSceneComponent : SceneComponent
{
    private AudioSource _buttonAudio;

    public override void StartComponent()
    {
        _buttonAudio = GetComponent<AudioSource>();
    }

    public override void EndComponent()
    {
    }

    /// <summary>
    /// The method name is the event name, so "ButtonAudioSceneComponent.PlayButtonPressAudio" must
    /// stay as it is for the generated wrapper to find it.
    /// </summary>
    [AddListenerEvent]
    private void PlayButtonPressAudio()
    {
        AudioFrameComponent.Instance.PlayEffectAudio("按钮按下", _buttonAudio);
    }

    [AddListenerEvent]
    private void PlayButtonUnpressAudio()
    {
        AudioFrameComponent.Instance.PlayEffectAudio("按钮松开", _buttonAudio);
    }
}
