// Stand-in for Unity's engine API (UnityEngine): Resources, AssetBundle and the asset classes
// (TextAsset, Texture, Texture2D, Sprite, Font, AudioClip). Resources.Load reads the project's
// shipped files under Application.dataPath + "/Resources" (a prefab in the stand-in's plain form
// through PrefabFile); a prefab or image that is not shipped loads as a blank placeholder named
// after the last part of its path (DESIGN.md, "Assets").
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes;

		public TextAsset() : this("") { }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes; }

		public byte[] bytes { get { return m_bytes; } }

		/// The bytes as UTF-8 text (a byte order mark left out).
		public string text
		{
			get
			{
				int start = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, start, m_bytes.Length - start);
			}
		}

		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// An image: its size and its encoded bytes (nothing is drawn here).
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// Takes a PNG or JPEG image: the texture gets its size; false when the bytes are neither.
		public bool LoadImage(byte[] data)
		{
			if (data == null) return false;
			if (!ImageSize(data, out int w, out int h))
			{
				// as Unity does, a texture that fails to load is 8x8
				width = 8;
				height = 8;
				return false;
			}
			width = w;
			height = h;
			return true;
		}

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			// PNG: signature, then the IHDR chunk with width and height
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return true;
			}
			// JPEG: walk the segments to a start-of-frame one
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte marker = d[i + 1];
					int len = d[i + 2] << 8 | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = d[i + 5] << 8 | d[i + 6];
						w = d[i + 7] << 8 | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
		public Rect rect { get; internal set; }
		/// Its box in world units, at Unity's default of 100 pixels a unit.
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0.2f)); } }

		internal static Sprite Of(Texture2D texture)
		{
			return new Sprite { texture = texture, rect = new Rect(0f, 0f, texture.width, texture.height), name = texture.name };
		}
	}

	public class Font : Object
	{
		/// Its glyph texture sits in material.mainTexture.
		public Material material { get; set; } = new Material { mainTexture = new Texture2D(256, 256) { name = "Font Texture" } };

		/// Puts the characters into the glyph texture (nothing is drawn here, so it stays as it is).
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
	}

	public class AudioClip : Object
	{
		/// Seconds; a placeholder clip has none.
		public float length { get; internal set; }
	}

	/// A Resources.LoadAsync; done at once.
	public class ResourceRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		static readonly string[] s_text_exts = { ".txt", ".bytes", ".json", ".xml", ".csv", ".lua", ".html", ".htm", ".yaml", ".fnt", ".md" };
		static readonly string[] s_image_exts = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".exr", ".tif", ".tiff" };
		static readonly string[] s_audio_exts = { ".ogg", ".wav", ".mp3", ".aif", ".aiff" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// The asset at dataPath/Resources/path.* (any extension): text and bytes files load as a
		/// TextAsset, images as a Texture2D (or Sprite), a prefab in the plain form as the objects it
		/// holds (PrefabFile), other prefabs and sounds as blank placeholders.
		/// A GameObject, Texture2D, Sprite, Font or AudioClip asked for by type and not shipped loads
		/// as a blank placeholder; anything else not shipped is null. A folder that the project ships
		/// with files in it holds all of its assets: what it lacks is null, as in Unity (so code that
		/// loads numbered assets until the first missing one stops there).
		public static Object Load(string path, Type type)
		{
			if (path == null) return null;
			if (type == null) type = typeof(Object);
			string key = path.ToLowerInvariant() + "|" + type.FullName;
			if (s_loaded.TryGetValue(key, out Object cached) && !cached.m_destroyed) return cached;
			Object asset = LoadFile(path, type);
			if (asset == null && !InShippedFolder(path)) asset = Placeholder(path, type);
			if (asset != null) s_loaded[key] = asset;
			return asset;
		}

		static Object LoadFile(string path, Type type)
		{
			string root = Path.Combine(Application.dataPath, "Resources");
			string full = Path.Combine(root, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			string stem = Path.GetFileName(full);
			string name = LastPart(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir))
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				if (ext == ".meta" || !string.Equals(Path.GetFileNameWithoutExtension(file), stem, StringComparison.OrdinalIgnoreCase)) continue;
				Object asset = null;
				if (Array.IndexOf(s_text_exts, ext) >= 0) asset = new TextAsset(name, File.ReadAllBytes(file));
				else if (Array.IndexOf(s_image_exts, ext) >= 0)
				{
					Texture2D tex = new Texture2D(0, 0) { name = name };
					tex.LoadImage(File.ReadAllBytes(file));
					asset = type == typeof(Sprite) ? Sprite.Of(tex) : (Object)tex;
				}
				else if (ext == ".prefab") asset = PrefabFile.Load(file, name);
				else if (Array.IndexOf(s_audio_exts, ext) >= 0) asset = Placeholder(path, typeof(AudioClip));
				if (asset != null && type.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		/// A folder holds all of its assets when it holds a file other than prefabs in the plain
		/// form (PrefabFile), which ship only the parts of a prefab that the code needs.
		static bool InShippedFolder(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Application.dataPath, "Resources", path.Replace('\\', '/')));
			return Directory.Exists(dir) && Array.Exists(Directory.GetFiles(dir), file => !PrefabFile.IsPlain(file));
		}

		static string LastPart(string path)
		{
			path = path.TrimEnd('/');
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}

		/// A blank asset of the type asked for, named after the last part of path (null for a type
		/// that has no placeholder).
		internal static Object Placeholder(string path, Type type)
		{
			string name = LastPart(path);
			Object asset;
			if (type == typeof(GameObject)) return GameObject.CreateAsset(name, true);
			else if (type == typeof(Texture2D) || type == typeof(Texture)) asset = new Texture2D(0, 0);
			else if (type == typeof(Sprite)) asset = Sprite.Of(new Texture2D(0, 0) { name = name });
			else if (type == typeof(Font)) asset = new Font();
			else if (type == typeof(AudioClip)) asset = new AudioClip();
			else return null;
			asset.name = name;
			asset.m_placeholder = true;
			return asset;
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { m_asset = Load(path, type) }; }

		public static void UnloadAsset(Object asset)
		{
			if (ReferenceEquals(asset, null)) return;
			foreach (var pair in new List<KeyValuePair<string, Object>>(s_loaded))
				if (ReferenceEquals(pair.Value, asset)) s_loaded.Remove(pair.Key);
		}

		internal static void Reset()
		{
			foreach (Object o in s_loaded.Values) if (o is GameObject go) Engine.MarkDestroyed(go); else o.m_destroyed = true;
			s_loaded.Clear();
		}
	}

	/// A bundle file. Its contents stay unread (Unity's format is not read here): an asset of it
	/// loads as the file's bytes when asked for as a TextAsset, else as a blank placeholder.
	public class AssetBundle : Object
	{
		string m_path;

		public AssetBundle() { }

		/// The bundle in that file, or null (with an error logged) when there is no such file.
		public static AssetBundle LoadFromFile(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			return new AssetBundle { m_path = path, name = Path.GetFileName(path) };
		}

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			return binary == null ? null : new AssetBundle { m_bytes = binary };
		}

		byte[] m_bytes;

		internal byte[] Bytes() { return m_bytes ?? (m_path != null ? File.ReadAllBytes(m_path) : null); }


		public Object LoadAsset(string name) { return LoadAsset(name, typeof(GameObject)); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type)
		{
			if (m_destroyed || m_path == null && m_bytes == null) return null;
			if (type == typeof(TextAsset)) return new TextAsset(name, Bytes());
			if (type == typeof(Texture2D) || type == typeof(Texture))
			{
				var tex = new Texture2D(0, 0) { name = name };
				if (tex.LoadImage(Bytes())) return tex;
			}
			return Resources.Placeholder(name, type == typeof(Object) ? typeof(GameObject) : type);
		}

		public void Unload(bool unload_all_loaded_objects) { m_destroyed = true; }
	}
}
