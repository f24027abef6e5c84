// Stand-in for Unity's engine API (UnityEngine): the prefab assets that the project ships in the
// stand-in's plain form (DESIGN.md, "The Unity stand-in"); PrefabFile is a class of the stand-in only.
// Such a .prefab file under Assets/Resources holds one JSON object: its keys are the paths of the
// prefab's objects under its root ("" is the root, "a/b" a grandchild; a parent not named comes
// with its child), in their order among their siblings; each value names the object's components
// by type name with the values of their serialized fields, and "active": false leaves the object
// inactive:
//   { "train_input/num_lb": { "FormParam": { "m_param_key": "num_lb" } },
//     "input_bar": { "UIInput": { "label": "input_bar/input_lb" } } }
// A field that holds a GameObject, a Transform or a component takes the path of that object in the
// prefab (its component of the field's type). The objects are placeholders: what the file does not
// hold is made on demand, as on a blank prefab. A .prefab file of another form (a note) loads as a
// blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class PrefabFile
	{
		/// Whether the file is a prefab in the plain form (a .prefab file whose text is a JSON object).
		internal static bool IsPlain(string file)
		{
			if (!file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)) return false;
			using (StreamReader reader = new StreamReader(file))
			{
				int c;
				while ((c = reader.Read()) >= 0)
					if (!char.IsWhiteSpace((char)c) && c != 0xFEFF) return c == '{';
			}
			return false;
		}

		/// The prefab asset of the file, named name: the objects and components it holds on a blank
		/// placeholder root (only the root for a file that is not in the plain form).
		internal static GameObject Load(string file, string name)
		{
			GameObject root = GameObject.CreateAsset(name, true);
			if (!IsPlain(file)) return root;
			var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
			{
				// The objects first, so that a field may name one that the file lists later.
				var objects = new List<KeyValuePair<GameObject, JsonElement>>();
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					objects.Add(new KeyValuePair<GameObject, JsonElement>(Make(root, p.Name), p.Value));
				foreach (var pair in objects)
				{
					foreach (JsonProperty c in pair.Value.EnumerateObject())
					{
						if (c.Name == "active")
						{
							pair.Key.m_active_self = c.Value.GetBoolean();
							continue;
						}
						Type type = Engine.FindComponentType(c.Name);
						if (type == null) throw new InvalidDataException(file + ": no component class " + c.Name);
						Component component = Own(pair.Key, type, file);
						foreach (JsonProperty f in c.Value.EnumerateObject()) SetField(component, f, root, file);
					}
				}
			}
			return root;
		}

		/// The object at path under root, made (a placeholder) where it is not there yet.
		static GameObject Make(GameObject root, string path)
		{
			Transform t = root.transform;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform child in t.m_children)
					if (child.name == part) { next = child; break; }
				if (next == null)
				{
					next = GameObject.CreateAsset(part, true).transform;
					next.AttachTo(t);
				}
				t = next;
			}
			return t.gameObject;
		}

		/// The component of that type that the file gives the object (added once).
		static Component Own(GameObject go, Type type, string file)
		{
			Component c = go.GetComponentNoPlaceholder(type);
			if (c == null)
			{
				if (type.IsAbstract || type == typeof(Transform)) throw new InvalidDataException(file + ": " + type.Name + " cannot be added");
				c = go.AddComponent(type);
			}
			c.m_in_prefab_file = true;
			return c;
		}

		static void SetField(Component component, JsonProperty value, GameObject root, string file)
		{
			FieldInfo field = Array.Find(Object.FieldsToCopy(component.GetType()), f => f.Name == value.Name);
			if (field == null) throw new InvalidDataException(file + ": " + component.GetType().Name + " has no serialized field " + value.Name);
			field.SetValue(component, Value(value.Value, field.FieldType, root, file));
		}

		/// The JSON value as a value of the field's type: a path for an engine object, an array for
		/// an array or list, a name or number for an enum.
		static object Value(JsonElement v, Type type, GameObject root, string file)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (typeof(Object).IsAssignableFrom(type))
			{
				GameObject go = Make(root, v.GetString());
				if (type == typeof(GameObject)) return go;
				if (type == typeof(Transform)) return go.transform;
				return Own(go, type, file);
			}
			if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var list = new List<object>();
				foreach (JsonElement e in v.EnumerateArray()) list.Add(Value(e, item, root, file));
				if (type.IsArray)
				{
					Array array = Array.CreateInstance(item, list.Count);
					for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
					return array;
				}
				IList result = (IList)Activator.CreateInstance(type);
				foreach (object o in list) result.Add(o);
				return result;
			}
			if (type == typeof(string)) return v.GetString();
			if (type == typeof(bool)) return v.GetBoolean();
			if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt64());
			if (type.IsPrimitive) return Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
			throw new InvalidDataException(file + ": a field of type " + type.Name + " is not read from a prefab file");
		}
	}
}
