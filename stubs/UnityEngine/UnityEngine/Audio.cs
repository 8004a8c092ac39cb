// Stand-in for UnityEngine.AudioClip and UnityEngine.AudioSource (Unity engine), for running the
// game without Unity. Nothing is played.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
