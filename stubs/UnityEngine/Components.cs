// Stand-in for the Unity engine (UnityEngine): the built-in components the game touches (camera, canvas,
// renderers, particles, audio, animation) and immediate-mode GUI. They keep state; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public Color backgroundColor { get; set; } = Color.black;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }

        // The first enabled camera on an active object, one tagged "MainCamera" first.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in Engine.gameObjects)
                {
                    if (!go.activeInHierarchy) continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam == null || !cam.enabled) continue;
                    if (go.CompareTag("MainCamera")) return cam;
                    // Unity gives null when no camera is tagged "MainCamera". This stub falls back
                    // to the first enabled camera.
                    if (first == null) first = cam;
                }
                return first;
            }
        }
    }

    public sealed class Canvas : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
        public Vector4 tangent;

        public static UIVertex simpleVert
        {
            get { return new UIVertex { position = Vector3.zero, normal = Vector3.back, color = new Color32(255, 255, 255, 255), tangent = new Vector4(1f, 0f, 0f, -1f) }; }
        }
    }

    // Holds what a graphic hands over for drawing: color, alpha, vertices, material.
    public sealed class CanvasRenderer : Component
    {
        Color color = Color.white;
        readonly List<UIVertex> vertices = new List<UIVertex>();

        public Material material { get; private set; }
        public int vertexCount { get { return vertices.Count; } }
        public bool cull { get; set; }

        public Color GetColor() { return color; }
        public void SetColor(Color c) { color = c; }
        public float GetAlpha() { return color.a; }
        public void SetAlpha(float alpha) { color.a = alpha; }
        public void Clear() { vertices.Clear(); material = null; }

        public void SetVertices(UIVertex[] verts, int size)
        {
            vertices.Clear();
            for (int i = 0; i < size; i++) vertices.Add(verts[i]);
        }

        public void SetVertices(List<UIVertex> verts) { vertices.Clear(); vertices.AddRange(verts); }
        public void SetMaterial(Material mat, Texture texture) { material = mat; }
    }

    public class Renderer : Component
    {
        Material instance;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get; set; }

        // As Unity: the first read makes this renderer's own copy of the shared material.
        public Material material
        {
            get
            {
                if (instance == null) instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material("Default-Material");
                return instance;
            }
            set { instance = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        bool playing;

        public float startLifetime { get; set; } = 5f;
        public float gravityModifier { get; set; }
        public Color startColor { get; set; } = Color.white;
        public bool enableEmission { get; set; } = true;
        public bool isPlaying { get { return playing; } }
        public MainModule main { get { return new MainModule(this); } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Clear() { }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient startColor { get { return new MinMaxGradient(system.startColor); } set { system.startColor = value.color; } }
            public float startLifetimeMultiplier { get { return system.startLifetime; } set { system.startLifetime = value; } }
            public float gravityModifierMultiplier { get { return system.gravityModifier; } set { system.gravityModifier = value; } }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }

    // Playing lasts for the clip's length (scaled time), or until Stop when looping.
    public sealed class AudioSource : Behaviour
    {
        bool playing;
        double startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get { return playing && (loop || (clip != null && Engine.time < startedAt + clip.length)); }
        }

        public void Play() { playing = true; startedAt = Engine.time; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip oneShot) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public float length { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
    }

    // No clip data: a state is made on first use with length 0, so a played animation ends at once
    // unless the host sets its length.
    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationState current;
        double startedAt;

        public bool playAutomatically { get; set; } = true;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name };
                return s;
            }
        }

        public bool isPlaying { get { return current != null && Engine.time < startedAt + current.length; } }
        public bool IsPlaying(string name) { return isPlaying && current.name == name; }

        public bool Play() { return current != null && Play(current.name); }

        /// <summary>
        /// True even for a name with no clip, where Unity returns false when the animation cannot
        /// be played.
        /// </summary>
        public bool Play(string animation)
        {
            current = this[animation];
            startedAt = Engine.time;
            return true;
        }

        public void Stop() { current = null; }
    }

    public sealed class GUIContent
    {
        public string text;
        public GUIContent() { text = ""; }
        public GUIContent(string text) { this.text = text; }
    }

    public sealed class GUIStyle
    {
        public Font font { get; set; }
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }

        // An estimate with no font metrics: half an em per character, 1.2 em per line.
        public Vector2 CalcSize(GUIContent content)
        {
            float size = fontSize > 0 ? fontSize : 13f;
            string[] lines = (content.text ?? "").Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Math.Max(longest, line.Length);
            return new Vector2(longest * size * 0.5f, lines.Length * size * 1.2f);
        }
    }

    public sealed class GUILayoutOption { }

    // Immediate-mode GUI with no screen: nothing is drawn and nothing is ever clicked.
    public static class GUI
    {
        public static bool enabled { get; set; } = true;
        public static Color color { get; set; } = Color.white;
        static string pressed;

        // Stand-in only: a tap on the button with this label in the next frame's GUI pass (if enabled).
        public static void Press(string label) { pressed = label; }
        internal static void EndFrame() { pressed = null; }

        public static bool Button(Rect position, string text)
        {
            if (!enabled || text != pressed) return false;
            pressed = null;
            return true;
        }
        public static void Label(Rect position, string text) { }
        public static string TextField(Rect position, string text) { return text; }
    }

    public static class GUILayout
    {
        /// <summary>
        /// Always false, and GUI.Press has no effect here. In Unity a clicked layout button returns
        /// true.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static void Label(string text, params GUILayoutOption[] options) { }
    }
}
