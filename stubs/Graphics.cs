// Stand-in for the Unity engine (not the engine itself): the rendering, audio and UI components
// that the game's scripts set and read. They only hold their data: nothing is drawn or played.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum DepthTextureMode { None, Depth }

    public enum TextureWrapMode { Repeat, Clamp }

    public enum TextAnchor { UpperCenter, MiddleCenter }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, while Unity's Shader.Find returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public TextureWrapMode wrapMode;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }

        public void SetColor(string name, Color value) { colors[name] = value; }

        public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0f; }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            shader = mat.shader;
            mainTexture = mat.mainTexture;
            foreach (var c in mat.colors) colors[c.Key] = c.Value;
            foreach (var f in mat.floats) floats[f.Key] = f.Value;
        }
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        Material[] instances;

        public Material[] sharedMaterials = new Material[0];

        public Material sharedMaterial {
            get { return sharedMaterials.FirstOrDefault(); }
            set { sharedMaterials = new[] { value }; }
        }

        // The renderer's own copies, made on first use.
        public Material[] materials {
            get {
                // The copies are made on the first read and then kept: unlike Unity, a later
                // change to sharedMaterials or sharedMaterial is never seen through materials
                // here.
                if (instances == null) instances = sharedMaterials.Select(m => new Material(m) { name = m.name + " (Instance)" }).ToArray();
                return (Material[])instances.Clone();
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
    }

    public class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode;

        // The first active camera tagged "MainCamera".
        public static Camera main {
            get {
                // The Camera component's own enabled flag is not checked here, while Unity's
                // Camera.main counts only enabled cameras.
                GameObject go = Engine.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera>());
                return go ? go.GetComponent<Camera>() : null;
            }
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public class Sprite : Object { }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float pitch = 1f;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying turns true even with no clip and stays true until Pause or Stop; in Unity it
        /// stays false without a clip and drops when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }

        public void Pause() { isPlaying = false; }

        public void Stop() { isPlaying = false; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call) { calls += call; }

        public void Invoke() { calls?.Invoke(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; set; }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public int resizeTextMaxSize = 40;
        public TextAnchor alignment;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public bool fillClockwise = true;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // A click counts only on an active, enabled and interactable button.
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }
}
