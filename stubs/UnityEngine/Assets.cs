// Stands in for the Unity engine: asset types (blank textures, sprites, clips), Resources.Load and PlayerPrefs kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		internal Texture2D() { }
		public bool LoadImage(byte[] data)
		{
			// reads the size from a PNG header; any other bytes are accepted as they are
			if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			// Returns true even for bytes that are no image, where Unity returns false; no pixels
			// are ever decoded.
			return true;
		}
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		/// <summary>
		/// SetPixel stores nothing and GetPixel always gives white, so unlike Unity written pixels
		/// cannot be read back.
		/// </summary>
		public void SetPixel(int x, int y, Color c) { }
		public Color GetPixel(int x, int y) { return Color.white; }
		public bool Resize(int w, int h) { width = w; height = h; return true; }
		/// <summary>
		/// Gives only 24 bytes, a fixed header then width and height as big-endian 32-bit integers,
		/// enough for LoadImage here to read back the size, whereas Unity encodes the pixels.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			var b = new byte[24];
			new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(b, 0);
			for (int i = 0; i < 4; i++) { b[16 + i] = (byte)(width >> (24 - 8 * i)); b[20 + i] = (byte)(height >> (24 - 8 * i)); }
			return b;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		/// <summary>
		/// Centred on the origin whatever the pivot, where Unity shifts bounds by the pivot; e.g. a
		/// 200 by 100 rect at 100 pixels per unit is a 2 by 1 box.
		/// </summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
		internal Sprite() { texture = new Texture2D(2, 2); rect = new Rect(0, 0, 2, 2); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name };
		}
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
		public int samples { get { return (int)(length * frequency); } }
		/// <summary>
		/// Fixed at 44100 for every clip, where Unity gives the clip's own sample rate.
		/// </summary>
		public int frequency { get { return 44100; } }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
	}
	public class Font : Object { }

	public static class Resources
	{
		static readonly string[] exts = { "", ".txt", ".json", ".bytes", ".csv", ".xml" };
		static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();

		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (type == null || type == typeof(Object) || type == typeof(TextAsset))
			{
				var t = LoadText(path);
				if (t != null || type == typeof(TextAsset)) return t;
				type = typeof(AudioClip);
			}
			Object o;
			if (cache.TryGetValue((type, path), out o) && o != null) return o;
			// A missing asset yields a blank placeholder, cached per type and path, instead of
			// Unity's null.
			o = Blank(type, path);
			cache[(type, path)] = o;
			return o;
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			var list = new List<T>();
			if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
				foreach (var f in Directory.GetFiles(dir)) list.Add((T)(Object)new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) });
			return list.ToArray();
		}
		public static void UnloadUnusedAssets() { }
		public static void UnloadAsset(Object o) { }

		static TextAsset LoadText(string path)
		{
			var basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (var ext in exts)
				if (File.Exists(basePath + ext)) return new TextAsset(File.ReadAllBytes(basePath + ext)) { name = Path.GetFileName(path) };
			return null;
		}
		internal static Object Blank(Type type, string name)
		{
			Object o;
			if (type == typeof(GameObject)) { var g = new GameObject(name) { isPlaceholder = true }; g.SetActive(false); o = g; }
			else if (typeof(Component).IsAssignableFrom(type))
			{
				var g = new GameObject(name) { isPlaceholder = true };
				g.SetActive(false);
				o = g.GetComponent(type);
			}
			else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(2, 2);
			else if (type == typeof(Sprite)) o = new Sprite();
			else o = (Object)Activator.CreateInstance(type, true);
			if (o != null && !(o is Component)) o.name = name;
			return o;
		}
		internal static void ClearCache() { cache.Clear(); }
	}

	public static class PlayerPrefs
	{
		static PlayerPrefs() { AppDomain.CurrentDomain.ProcessExit += (s, e) => Flush(); }
		static Dictionary<string, string[]> prefs;
		static string loadedFrom;
		static bool dirty;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, string[]> Prefs
		{
			get
			{
				if (prefs == null || loadedFrom != FilePath) Reload();
				return prefs;
			}
		}
		internal static void Reload()
		{
			Flush();
			loadedFrom = FilePath;
			prefs = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(loadedFrom)) : new Dictionary<string, string[]>();
			dirty = false;
		}
		internal static void Flush()
		{
			if (!dirty || prefs == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(prefs));
			dirty = false;
		}
		static void Set(string key, string type, string value) { Prefs[key] = new[] { type, value }; dirty = true; }
		static string Get(string key, string type) { string[] v; return Prefs.TryGetValue(key, out v) && v[0] == type ? v[1] : null; }

		public static void SetInt(string key, int value) { Set(key, "i", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s", value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { var s = Get(key, "i"); return s == null ? defaultValue : int.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { var s = Get(key, "f"); return s == null ? defaultValue : float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s") ?? defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) dirty = true; }
		public static void DeleteAll() { Prefs.Clear(); dirty = true; }
		public static void Save() { if (prefs != null) Flush(); }
	}
}
