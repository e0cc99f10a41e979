// Stand-in for Unity's audio: AudioClip (a named placeholder, no samples) and AudioSource, a holder
// that records each clip it plays and the volume it was played at.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip started with PlayOneShot, in order, with its volume scale.</summary>
        public readonly List<KeyValuePair<AudioClip, float>> played = new List<KeyValuePair<AudioClip, float>>();

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            played.Add(new KeyValuePair<AudioClip, float>(clip, volumeScale));
        }
    }
}
