// Stand-in for the engine's services that the game's scripts call: Resources, Application,
// PlayerPrefs, JsonUtility, WWW (a real HTTP GET; WWW_HOSTS points a host at this machine),
// Texture2D, ScreenCapture (no renderer: a blank PNG), Screen and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public enum TextureFormat { ARGB32, RGB24, RGBA32, DXT1, DXT5 }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        /// <summary>Host part: the start registers each prefab or texture under its path.</summary>
        public static void Register(string path, Object asset) { registry[path] = asset; }

        public static Object Load(string path)
        {
            return registry.TryGetValue(path, out Object asset) ? asset : null;
        }
    }

    public static class Application
    {
        /// <summary>The setting PERSISTENT_DATA_PATH, else a per-user folder; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "card-draft");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets"); } }

        /// <summary>
        /// Always LinuxPlayer in this stub, whereas Unity reports the platform the player actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>
        /// Only prints the address; Unity hands it to the device's browser or URL handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[open] " + url); }
    }

    /// <summary>Kept as lines "key=value" in a file in persistentDataPath, so they last.</summary>
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, string> Read()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            return values;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Read().TryGetValue(key, out string value) ? value : defaultValue;
        }

        /// <summary>
        /// Each SetString rewrites the whole file at once, whereas Unity keeps changes in memory
        /// until PlayerPrefs.Save or the application quits.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Dictionary<string, string> values = Read();
            values[key] = value;
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class JsonUtility
    {
        /// <summary>Public fields of [Serializable] classes.</summary>
        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] png;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The format and mipmap flag are ignored here; Unity creates the texture with them.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Keeps the image bytes and takes the size from the PNG header.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG data is accepted here, so JPEG bytes return false, unlike Unity, which
            // decodes JPEG as well; the size comes from the IHDR width and height at bytes 16 to
            // 23.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            png = data;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }

        /// <summary>The loaded image, or a real PNG of a blank texture of this size.</summary>
        public byte[] EncodeToPNG()
        {
            return png ?? Png.Blank(width, height);
        }

        internal Texture2D Copy()
        {
            Texture2D copy = new Texture2D(width, height);
            copy.png = png;
            copy.name = name;
            return copy;
        }
    }

    /// <summary>Encodes a blank (transparent) RGBA image as PNG.</summary>
    static class Png
    {
        public static byte[] Blank(int width, int height)
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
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
            byte[] len = new byte[4];
            BigEndian(len, 0, data.Length);
            s.Write(len);
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] c = new byte[4];
            BigEndian(c, 0, (int)~crc);
            s.Write(c);
        }
    }

    /// <summary>
    /// A real HTTP GET. The setting WWW_HOSTS ("host=127.0.0.1:8000,other=...") points a host at
    /// this machine; a host with no entry is not contacted and the request ends with an error, as
    /// offline. The request is made when the object is created, so it is done when first yielded.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public WWW(string url)
        {
            this.url = url;
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    bytes = File.ReadAllBytes(uri.LocalPath);
                }
                else
                {
                    string target = HostFor(uri.Host);
                    if (target == null)
                    {
                        error = "Cannot resolve destination host";
                    }
                    else
                    {
                        HttpResponseMessage response = client.GetAsync("http://" + target + uri.PathAndQuery).GetAwaiter().GetResult();
                        bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                        if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            isDone = true;
        }

        static string HostFor(string host)
        {
            string setting = Environment.GetEnvironmentVariable("WWW_HOSTS") ?? "";
            foreach (string entry in setting.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = entry.Split('=');
                if (pair.Length == 2 && pair[0].Trim() == host) return pair[1].Trim();
            }
            return null;
        }

        /// <summary>The downloaded image; on error a small blank texture.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8);
                if (error == null) t.LoadImage(bytes);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }

        public void Dispose() { }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait 1080 by 1920 in this stub; Unity reports the real screen or window
        /// size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class ScreenCapture
    {
        /// <summary>No renderer here: writes a blank PNG of the screen's size into persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename)
        {
            // The file is written before this returns, whereas Unity writes it after the frame has
            // rendered, so Test's frame-by-frame wait ends at once here.
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), Png.Blank(Screen.width, Screen.height));
        }
    }
}
