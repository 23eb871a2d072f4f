/*
 * Plays a sound by name on an AudioSource the caller supplies. Awake publishes this instance in
 * the static Instance field, so the clip list lives on one object and any script can play a clip
 * on its own source.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DltFramework
{
    /// <summary>
    /// 音效管理：按名字在指定的音源上播放音效
    /// </summary>
    public class AudioFrameComponent : MonoBehaviour
    {
        public static AudioFrameComponent Instance;

        //音效，在检视面板中设置
        public List<AudioClip> audioClipList = new List<AudioClip>();

        private void Awake()
        {
            Instance = this;
        }

        public void PlayEffectAudio(string clipName, AudioSource audioSource)
        {
            // List.Find takes the first clip with that name, so a second clip with the same name
            // is never chosen.
            audioSource.clip = audioClipList.Find(clip => clip.name == clipName);
            audioSource.Play();
        }

        public void StopEffectAudio(AudioSource audioSource)
        {
            audioSource.Stop();
        }
    }
}
