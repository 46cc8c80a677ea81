// Stand-in for the Unity engine's built-in components and assets (renderers, camera, canvas, audio, animator),
// its UI, U2D, Events and EventSystems parts, and the Android bridge (AndroidJavaClass, AndroidJavaObject).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Mesh : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;

        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
    }

    public class Renderer : Component
    {
        Material material_;

        public Material material
        {
            get => material_ ??= new Material { name = "Default-Material" };
            set => material_ = value;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Animator : Behaviour
    {
        public string lastTrigger { get; private set; }

        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class Collider2D : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying turns true for any clip and never turns false again, and PlayOneShot below
        /// makes no sound and leaves isPlaying alone. In Unity, isPlaying turns false when a
        /// non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = clip != null;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        /// <summary>
        /// The aspect is fixed at 9:16 unless set. Unity works out a camera's aspect from its
        /// screen or render target.
        /// </summary>
        public float aspect { get; set; } = 9f / 16f;

        /// <summary>The first enabled camera tagged MainCamera in the scene.</summary>
        public static Camera main =>
            Engine.Roots.SelectMany(Cameras).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera") && c.gameObject.activeInHierarchy);

        static IEnumerable<Camera> Cameras(GameObject go) =>
            go.GetComponents(typeof(Camera)).Cast<Camera>().Concat(go.transform.children.SelectMany(c => Cameras(c.gameObject)));

        /// <summary>A perspective view along +z from the camera's position.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            // Camera rotation is ignored, so the view always looks along world +z. Unity projects
            // through the camera's full transform.
            Vector3 d = p - transform.position;
            float depth = Math.Max(d.z, 0.01f);
            float height = 2f * depth * (float)Math.Tan(fieldOfView * Math.PI / 360f);
            return new Vector3(d.x / (height * aspect) + 0.5f, d.y / height + 0.5f, d.z);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Frees nothing here: the activity is a host program, not a JNI reference.</summary>
        public void Dispose()
        {
        }

        /// <summary>Every call that reached the activity, as "Method(args)".</summary>
        public static readonly List<string> Calls = new List<string>();

        public void Call(string methodName, params object[] args)
        {
            string call = methodName + "(" + string.Join(", ", args) + ")";
            Calls.Add(call);
            Engine.Output.WriteLine("android: " + call);
        }
    }

    /// <summary>The game's Android activity is a host program: each call is printed and kept, and its
    /// answers come back through the host's send.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly AndroidJavaObject activity = new AndroidJavaObject();

        public AndroidJavaClass(string className)
        {
        }

        public T GetStatic<T>(string fieldName) => (T)(object)activity;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string name)
        {
            // Any name gives a sprite, made the first time it is asked for and reused after that.
            // Unity's SpriteAtlas.GetSprite gives null for a name the atlas lacks.
            if (!sprites.TryGetValue(name, out Sprite s))
            {
                sprites[name] = s = new Sprite { name = name };
            }
            return s;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        Material material_;

        public Color color { get; set; } = Color.white;

        public Material material
        {
            get => material_ ??= new Material { name = "Default UI Material" };
            set => material_ = value;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class HorizontalLayoutGroup : Behaviour
    {
    }
}
