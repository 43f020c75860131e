// Stand-in for the Unity engine's audio (AudioClip, AudioSource, AudioListener): nothing is heard; a
// source keeps what it plays, and the host is told each sound that starts. See README.md.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>Host: each sound that starts, by clip name, with where it sounds.</summary>
        public static event Action<string, Vector3> SoundStarted;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float spatialBlend;
        public float minDistance = 1f;

        private bool played;

        /// <summary>
        /// Host: whether the source plays. A placeholder clip has no length, so only a looping source
        /// goes on playing after Play, until Stop.
        /// </summary>
        public bool isPlaying => played && loop;

        public void Play()
        {
            played = clip != null;
            if (played) SoundStarted?.Invoke(clip.name, transform.position);
        }

        public void Stop()
        {
            played = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) SoundStarted?.Invoke(clip.name, transform.position);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip != null) SoundStarted?.Invoke(clip.name, position);
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }
}
