// Plain stand-ins for Unity's animation, audio and UI types (UnityEngine, UnityEngine.UI,
// UnityEngine.Events) and TextMeshPro's text (TMPro). There is no art, sound device or renderer:
// each holds the values the scripts set so that the host can print them, clips and controllers are
// named placeholders, and AudioSource.Play prints the clip's name.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;

        public void Play()
        {
            if (clip)
            {
                Console.WriteLine("(sound: " + clip.name + ")");
            }
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        public float fillAmount = 1;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
    }

    public class UnityEvent<T0, T1, T2>
    {
    }
}

namespace TMPro
{
    using UnityEngine;

    public struct VertexGradient
    {
        public Color topLeft, topRight, bottomLeft, bottomRight;
    }

    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = new Color(1, 1, 1);
        /// <summary>
        /// Null until a gradient is set.
        /// </summary>
        public VertexGradient? colorGradient;
    }
}
