// Stand-in for the rest of Unity's UnityEngine used by the game (not the real engine): Application, PlayerPrefs
// (one text file under persistentDataPath), Resources (files under folders named Resources below dataPath),
// Debug, Screen, assets (TextAsset, Sprite, Font, AudioClip, Material, Texture2D), AudioSource, Animation,
// renderers, Canvas, colliders, Camera, Physics.Raycast, WWW (file:// only: no network) and AndroidJavaClass
// (the Android platform: calls are only recorded as messages; nothing is granted and nothing calls back).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27, A = 97, D = 100, G = 103,
    }

    public enum SystemLanguage
    {
        Arabic = 1, ChineseTraditional = 41, Dutch = 9, English = 10, French = 14, German = 15, Indonesian = 20,
        Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Swedish = 35, Turkish = 37,
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Application
    {
        static string dataPathValue;
        static string persistentPathValue;

        // default: the src/Assets folder of the checkout this program runs from
        public static string dataPath
        {
            // Unity's dataPath is read-only and set by the player. Here it can be assigned, and
            // until then the first read searches upward from the program folder and the current
            // folder for src/Assets.
            get { return dataPathValue ?? (dataPathValue = FindAssets()); }
            set { dataPathValue = value; }
        }

        // default: ~/.fish-solitaire
        public static string persistentDataPath
        {
            get
            {
                if (persistentPathValue == null)
                    persistentPathValue = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fish-solitaire");
                Directory.CreateDirectory(persistentPathValue);
                return persistentPathValue;
            }
            set { persistentPathValue = value; }
        }

        /// <summary>
        /// This is always English here, while Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Unity opens the URL in the browser, but here the call is only recorded.
        /// </summary>
        public static void OpenURL(string url) { PlayerLoop.Record("OpenURL " + url); }

        /// <summary>
        /// Unity ends the player, but here the process keeps running and only a message is
        /// recorded.
        /// </summary>
        public static void Quit() { PlayerLoop.Record("Quit"); }

        static string FindAssets()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string assets = Path.Combine(dir.FullName, "src", "Assets");
                    if (Directory.Exists(assets)) return assets;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets");
        }
    }

    // All keys in <persistentDataPath>/PlayerPrefs.txt, one a line: type<TAB>key<TAB>value (type i, f or s).
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        // host side: forget the cache; the next use reads the file under the current persistentDataPath
        public static void Reload() { values = null; }

        static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, KeyValuePair<char, string>>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length != 3 || parts[0].Length != 1) continue;
                        values[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
                    }
                }
                return values;
            }
        }

        static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
                sb.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0) return s;
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        static void Set(string key, char type, string value)
        {
            Values[key] = new KeyValuePair<char, string>(type, value);
            // Every set rewrites the whole file at once, while Unity keeps changes in memory until
            // PlayerPrefs.Save or quit; this stub has no public Save.
            Save();
        }

        static bool TryGet(string key, char type, out string value)
        {
            value = null;
            if (key == null || !Values.TryGetValue(key, out var kv) || kv.Key != type) return false;
            value = kv.Value;
            return true;
        }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return TryGet(key, 'i', out var s) ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return TryGet(key, 'f', out var s) ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key)
        {
            return TryGet(key, 's', out var s) ? s : "";
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    // Looks for <path>.<ext> in every folder named "Resources" below Application.dataPath; each file is a TextAsset
    // (the game's Resources hold only text).
    public static class Resources
    {
        public static Object Load(string path) { return Load<Object>(path); }

        public static T Load<T>(string path) where T : Object
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(Application.dataPath)) return null;
            foreach (string folder in Directory.EnumerateDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories))
            {
                string full = Path.Combine(folder, path.Replace('/', Path.DirectorySeparatorChar));
                string dir = Path.GetDirectoryName(full);
                if (!Directory.Exists(dir)) continue;
                string stem = Path.GetFileName(full);
                foreach (string file in Directory.GetFiles(dir, stem + ".*"))
                {
                    if (Path.GetFileNameWithoutExtension(file) != stem || file.EndsWith(".meta")) continue;
                    Object asset = new TextAsset(File.ReadAllText(file)) { name = stem };
                    // Only TextAsset is ever built, so Load<Sprite>, Load<AudioClip> and the like
                    // return null here, where Unity would load an asset of that type.
                    if (asset is T t) return t;
                }
            }
            return null;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// The message is dropped, while Unity writes it to the console and the player log.
        /// </summary>
        public static void Log(object message) { }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed to a portrait screen here, while Unity reports the real window or
        /// display size.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    // ---- assets ----

    public class TextAsset : Object
    {
        readonly string content;
        internal TextAsset(string content) { this.content = content; }
        public string text { get { return content; } }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Rect and pivot are ignored and no pixels are taken; only the texture's name is
            // copied, while Unity builds the sprite from that region of the texture.
            return new Sprite { name = texture == null ? "" : texture.name };
        }
    }

    public class Font : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
    }

    // A blank placeholder image of a given size.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { w = width; h = height; }

        public TextureFormat format { get { return TextureFormat.ARGB32; } }

        // the size is read from a PNG header; other data gives an 8x8 texture
        internal static Texture2D FromBytes(byte[] data)
        {
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
                return new Texture2D(ReadBE(data, 16), ReadBE(data, 20));
            return new Texture2D(8, 8);
        }

        static int ReadBE(byte[] d, int at) { return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3]; }

        // a valid PNG of the texture's size, all pixels transparent
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            int rowBytes = 1 + Math.Max(w, 1) * 4;
            byte[] row = new byte[rowBytes];
            for (int y = 0; y < Math.Max(h, 1); y++) raw.Write(row, 0, rowBytes);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);

            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, Math.Max(w, 1));
            WriteBE(ihdr, 4, Math.Max(h, 1));
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteBE(byte[] d, int at, int v) { d[at] = (byte)(v >> 24); d[at + 1] = (byte)(v >> 16); d[at + 2] = (byte)(v >> 8); d[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBE(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (byte b in data) crc = Crc(crc, b);
            var tail = new byte[4];
            WriteBE(tail, 0, (int)(crc ^ 0xFFFFFFFF));
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }
    }

    // ---- components ----

    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        /// <summary>
        /// No sound is played and volumeScale is ignored, while Unity plays the clip at that scale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Both overloads return true and play nothing, while Unity returns false when the
        /// animation can't be played.
        /// </summary>
        public bool Play() { return true; }
        public bool Play(string animation) { return true; }
        public void Stop(string name) { }
    }

    public class Renderer : Component
    {
        Material materialValue;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        // like Unity's renderer.material: this renderer's own material
        public Material material
        {
            get { return materialValue ?? (materialValue = new Material()); }
            set { materialValue = value; }
        }

        internal override void ResetCopy()
        {
            if (materialValue != null) materialValue = new Material { name = materialValue.name, color = materialValue.color };
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Canvas : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class CanvasGroup : Component { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct Ray
    {
        internal Vector3 origin;
        internal Vector3 direction;
        internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        internal Transform hitTransform;
        public Transform transform { get { return hitTransform; } }
    }

    // An orthographic camera where one screen unit is one world unit.
    public class Camera : Behaviour
    {
        // the scene has no camera object: a fresh one each time
        public static Camera main { get { return new Camera(); } }

        public Ray ScreenPointToRay(Vector3 pos) { return new Ray(new Vector3(pos.x, pos.y, -100000f), new Vector3(0f, 0f, 1f)); }
    }

    public static class Physics
    {
        // the nearest (smallest world z) enabled BoxCollider of an active object whose box contains the ray's x,y
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            float bestZ = float.MaxValue;
            foreach (var root in PlayerLoop.roots.ToArray())
            {
                foreach (var box in root.GetComponentsInChildren<BoxCollider>(false))
                {
                    if (!box.enabled) continue;
                    Transform t = box.transform;
                    Vector3 s = t.lossyScale;
                    Vector3 c = t.position + Vector3.Scale(box.center, s);
                    float hw = Mathf.Abs(box.size.x * s.x) / 2f, hh = Mathf.Abs(box.size.y * s.y) / 2f;
                    if (ray.origin.x < c.x - hw || ray.origin.x > c.x + hw || ray.origin.y < c.y - hh || ray.origin.y > c.y + hh) continue;
                    if (found && c.z >= bestZ) continue;
                    found = true;
                    bestZ = c.z;
                    hitInfo = new RaycastHit { hitTransform = t };
                }
            }
            return found;
        }
    }

    // ---- web and platform ----

    // file:// URLs are read at once; anything else fails with "no network".
    public class WWW
    {
        readonly byte[] data;
        readonly string errorText;

        public WWW(string url)
        {
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring(7);
                if (Path.DirectorySeparatorChar == '/') path = "/" + path.TrimStart('/');
                else path = path.TrimStart('/');
                if (File.Exists(path)) data = File.ReadAllBytes(path);
                else errorText = "Couldn't open file " + path;
            }
            else errorText = "no network";
        }

        public string error { get { return errorText; } }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
        /// <summary>
        /// Only the size is taken from the data and the texture holds no pixels, unlike Unity,
        /// which decodes the image.
        /// </summary>
        public Texture2D texture { get { return data == null ? null : Texture2D.FromBytes(data); } }

        public void Dispose() { }
    }

    public class AndroidJavaClass
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            var parts = new List<string>();
            if (args != null) foreach (var a in args) parts.Add(a == null ? "null" : Convert.ToString(a, CultureInfo.InvariantCulture));
            PlayerLoop.Record("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", parts) + ")");
        }

        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    // The game has its own SceneManager class; the scripts only name this namespace in a using.
    internal static class NamespacePlaceholder { }
}
