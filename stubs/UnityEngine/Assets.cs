// Stand-in for the Unity engine (UnityEngine): assets (textures, sprites, fonts, materials, audio clips, text,
// ScriptableObjects), Resources read from a folder on disk, and WWW for local files only.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    // Size only: pixels are not kept, so encoded images are blank.
    public sealed class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        /// <summary>
        /// Unity copies screen pixels here and uploads them on Apply; both methods do nothing in
        /// this stub.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        // Takes the size from a PNG or JPEG header; false for anything else, as Unity.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data, out w, out h)) return false;
            width = w;
            height = h;
            return true;
        }

        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) { i++; continue; }
                int marker = d[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return true;
                }
                i += 2 + ((d[i + 2] << 8) | d[i + 3]);
            }
            return false;
        }

        // A valid PNG of the texture's size (all pixels transparent black).
        public byte[] EncodeToPNG()
        {
            int w = Math.Max(1, width), h = Math.Max(1, height);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + w * 4];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, w);
            BigEndian(header, 4, h);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] buf = new byte[12 + data.Length];
            BigEndian(buf, 0, data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            Array.Copy(data, 0, buf, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= buf[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(buf, 8 + data.Length, (int)~crc);
            s.Write(buf, 0, buf.Length);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector4 border { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // In pixels from the rect's corner (Create takes it normalized).
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero); }

        /// <summary>
        /// extrude and meshType are ignored here, while Unity uses them to build the sprite's mesh.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.pixelsPerUnit = pixelsPerUnit;
            s.border = border;
            return s;
        }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Material(string shaderName) { name = shaderName; }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
        readonly System.Collections.Generic.Dictionary<string, Texture> textures = new System.Collections.Generic.Dictionary<string, Texture>();
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; if (propertyName == "_MainTex") mainTexture = texture; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }

        public byte[] bytes { get { return data; } }

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        // As Unity: serializer defaults, then Awake and OnEnable.
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            SerializedFields.Fill(so);
            Lifecycle.Call(so, "Awake");
            Lifecycle.Call(so, "OnEnable");
            return so;
        }
    }

    // Files under the resources folder: UNITY_RESOURCES_PATH, else the first 002_Facebook/Resources found
    // walking up from the program's folder or the current folder.
    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> cache = new Dictionary<string, List<Object>>();
        static readonly Type[] art = { typeof(Sprite), typeof(Texture2D), typeof(Texture), typeof(AudioClip), typeof(Material), typeof(Font) };
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityContractResolver(), Converters = { new AssetConverter() } };

        internal static string Root
        {
            get
            {
                string env = System.Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                if (!string.IsNullOrEmpty(env)) return env;
                foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string candidate = Path.Combine(d.FullName, "002_Facebook", "Resources");
                        if (Directory.Exists(candidate)) return candidate;
                    }
                return Path.Combine(Directory.GetCurrentDirectory(), "002_Facebook", "Resources");
            }
        }

        internal static void ClearCache() { cache.Clear(); }

        // Stand-in only: a prefab the example makes in code, at the path where Unity keeps it as a file.
        public static void Put(string path, Object asset) { cache[path] = new List<Object> { asset }; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // As Unity, the same asset object each time (one per path and kind).
            List<Object> loaded;
            if (!cache.TryGetValue(path, out loaded)) cache[path] = loaded = new List<Object>();
            Object found = loaded.Find(o => o != null && systemTypeInstance.IsInstanceOfType(o));
            if (found != null) return found;
            found = LoadUncached(path, systemTypeInstance);
            if (found != null) loaded.Add(found);
            return found;
        }

        /// <summary>
        /// Unity gives null for a missing path. Here any request for an art type other than plain
        /// Object returns a placeholder even when no file exists, and its size is then 0 by 0.
        /// </summary>
        static Object LoadUncached(string path, Type type)
        {
            string file = FindFile(path);
            string name = Path.GetFileName(path);
            foreach (Type a in art)
                if (type.IsAssignableFrom(a) && type != typeof(Object))
                    return Placeholder(a, name, file);
            if (file == null) return null;
            bool json = Path.GetExtension(file) == ".json";
            if (typeof(ScriptableObject).IsAssignableFrom(type) || (type == typeof(Object) && json))
            {
                if (!json) return null;
                JObject data = JObject.Parse(File.ReadAllText(file));
                Type declared = type;
                JToken typeName;
                if (data.TryGetValue("$type", out typeName)) { declared = FindType((string)typeName); data.Remove("$type"); }
                if (declared == null || !typeof(ScriptableObject).IsAssignableFrom(declared) || !type.IsAssignableFrom(declared))
                    return type == typeof(Object) ? LoadText(file, name) : null;
                ScriptableObject so = ScriptableObject.CreateInstance(declared);
                JsonConvert.PopulateObject(data.ToString(), so, settings);
                so.name = name;
                return so;
            }
            // With type Object, an image or sound file comes back as a TextAsset of its raw bytes,
            // where Unity would give the texture or clip.
            if (type.IsAssignableFrom(typeof(TextAsset))) return LoadText(file, name);
            return null;
        }

        static Object LoadText(string file, string name)
        {
            TextAsset t = new TextAsset(File.ReadAllBytes(file));
            t.name = name;
            return t;
        }

        /// <summary>
        /// Textures keep only the file's size. A placeholder AudioClip has length 0, so an
        /// AudioSource playing it stops at once. Material and Font hold only the name.
        /// </summary>
        static Object Placeholder(Type type, string name, string file)
        {
            int w = 0, h = 0;
            if (file != null && (typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite)))
                Texture2D.ImageSize(File.ReadAllBytes(file), out w, out h);
            Texture2D tex = new Texture2D(w, h);
            tex.name = name;
            Object o = tex;
            if (type == typeof(Sprite)) o = Sprite.Create(tex, new Rect(0f, 0f, w, h), new Vector2(0.5f, 0.5f));
            else if (type == typeof(AudioClip)) o = new AudioClip();
            else if (type == typeof(Material)) o = new Material(name);
            else if (type == typeof(Font)) o = new Font(name);
            o.name = name;
            return o;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir, name + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == name && Path.GetExtension(f) != ".meta") return f;
            return null;
        }

        static Type FindType(string name)
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType(name);
                if (t != null) return t;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException) { continue; }
                foreach (Type candidate in types)
                    if (candidate.Name == name) return candidate;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        // Every file in the folder and its subfolders that loads as the type.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return found.ToArray();
            List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            foreach (string f in files)
            {
                string ext = Path.GetExtension(f).ToLowerInvariant();
                if (ext == ".meta") continue;
                bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
                bool audio = ext == ".wav" || ext == ".mp3" || ext == ".ogg";
                bool isArt = Array.IndexOf(art, systemTypeInstance) >= 0;
                if (isArt && !(systemTypeInstance == typeof(AudioClip) ? audio : image)) continue;
                string rel = Path.GetRelativePath(Root, f);
                rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length).Replace(Path.DirectorySeparatorChar, '/');
                Object o = Load(rel, systemTypeInstance);
                if (o != null) found.Add(o);
            }
            return found.ToArray();
        }

        // Public members plus non-public [SerializeField] fields, as Unity's serializer sees them.
        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = base.GetSerializableMembers(objectType);
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.IsDefined(typeof(SerializeField), true) && !members.Contains(f)) members.Add(f);
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo && member.IsDefined(typeof(SerializeField), true)) { p.Readable = true; p.Writable = true; }
                return p;
            }
        }

        // Asset references in JSON: a string is a Resources path; an object is an inline ScriptableObject.
        sealed class AssetConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
            public override bool CanWrite { get { return false; } }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String) return Load((string)reader.Value, objectType);
                if (reader.TokenType == JsonToken.StartObject && typeof(ScriptableObject).IsAssignableFrom(objectType))
                {
                    ScriptableObject so = ScriptableObject.CreateInstance(objectType);
                    serializer.Populate(reader, so);
                    return so;
                }
                JToken.Load(reader);
                return null;
            }
        }
    }

    // Reads file:// URLs and local paths at once; anything else ends with an error (no network here).
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] data;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            if (url.Contains("://") && !url.StartsWith("file://")) error = "no network in this build";
            else if (!File.Exists(path)) error = "file not found: " + path;
            else data = File.ReadAllBytes(path);
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public byte[] bytes { get { return data ?? new byte[0]; } }
        public string text { get { return data == null ? "" : System.Text.Encoding.UTF8.GetString(data); } }
        public override bool keepWaiting { get { return false; } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(data);
                return t;
            }
        }

        public void Dispose() { }
    }
}
