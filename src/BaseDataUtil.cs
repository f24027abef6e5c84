/*
 * Converts between JSON nodes and typed values by reflection, choosing the path from the requested
 * type at run time. TryParseValue checks types in a fixed order and recurses into list, array and
 * dictionary elements. It calls TryParseKey for dictionary keys and TryParseScalar for the leaves.
 * The first failure anywhere aborts the whole value, so a half-read list or table is never
 * returned. ToJson works in the other direction, choosing by the runtime type of the value and
 * recursing into collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reads the static tables (game_*, doc_*) into the typed fields of GameBaseData and DocmBaseData,
/// and writes such fields back as JSON. A value is read by its type: numbers, strings and bools
/// from JSON scalars, List from an array (every element must read), Dictionary from an object
/// (keys converted to the key type), a BaseData struct by its own TryParse, a JSONObject as it
/// is. TryParse gives false, and the type's default, for a missing or null node or one that does
/// not fit.
/// </summary>
public static class BaseDataUtil
{
    public static bool TryParse<T>(JSONObject json, out T value)
    {
        object result;
        if (TryParseValue(json, typeof(T), out result))
        {
            // Every successful branch builds a value of exactly the requested type, so this
            // unboxing cast matches.
            value = (T)result;
            return true;
        }
        value = default(T);
        return false;
    }

    /// <summary>
    /// The same for a list or table whose element type the caller names (TryParse&lt;Item&gt;(json,
    /// out item_dict)).
    /// </summary>
    public static bool TryParse<T>(JSONObject json, out List<T> value)
    {
        return TryParse<List<T>>(json, out value);
    }

    public static bool TryParse<T>(JSONObject json, out Dictionary<int, T> value)
    {
        return TryParse<Dictionary<int, T>>(json, out value);
    }

    public static bool TryParse<T>(JSONObject json, out Dictionary<long, T> value)
    {
        return TryParse<Dictionary<long, T>>(json, out value);
    }

    public static bool TryParse<T>(JSONObject json, out Dictionary<string, T> value)
    {
        return TryParse<Dictionary<string, T>>(json, out value);
    }

    private static bool TryParseValue(JSONObject json, Type type, out object value)
    {
        value = null;
        // This check comes before IsValid, so any node that is not a null reference is returned
        // unchanged. Every other type first needs a valid node.
        if (type == typeof(JSONObject))
        {
            value = json;
            return json != null;
        }
        if (!JSONObject.IsValid(json))
        {
            return false;
        }

        if (typeof(BaseData).IsAssignableFrom(type))
        {
            // CreateInstance needs a parameterless constructor. A struct instance is boxed here,
            // and the same boxed object is filled by TryParse and then returned, so the parsed
            // fields are kept.
            BaseData data = (BaseData)Activator.CreateInstance(type);
            if (!data.TryParse(json))
            {
                return false;
            }
            value = data;
            return true;
        }

        // Only List<> and Dictionary<,> are handled among generic types. Any other, Nullable<int>
        // included, reads as a failure.
        if (type.IsGenericType)
        {
            Type definition = type.GetGenericTypeDefinition();
            if (definition == typeof(List<>))
            {
                if (!json.IsArray())
                {
                    return false;
                }
                Type element_type = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                // One bad element fails the whole list. Reading [1, "x", 3] as List<int> stops at
                // "x", which does not parse as a number, and returns false.
                for (int i = 0; i < json.list_count; i++)
                {
                    object element;
                    if (!TryParseValue(json[i], element_type, out element))
                    {
                        return false;
                    }
                    list.Add(element);
                }
                value = list;
                return true;
            }
            if (definition == typeof(Dictionary<,>))
            {
                if (!json.IsTable())
                {
                    return false;
                }
                Type[] arguments = type.GetGenericArguments();
                IDictionary dict = (IDictionary)Activator.CreateInstance(type);
                for (int i = 0; i < json.keys_count; i++)
                {
                    string key_text = json.keys[i];
                    object key;
                    object element;
                    if (!TryParseKey(key_text, arguments[0], out key) || !TryParseValue(json[key_text], arguments[1], out element))
                    {
                        return false;
                    }
                    // Indexer assignment is used rather than Add, so keys that convert to the same
                    // value do not throw. Reading {"1": a, "01": b} as Dictionary<int, T> keeps
                    // the later value.
                    dict[key] = element;
                }
                value = dict;
                return true;
            }
            return false;
        }

        if (type.IsArray)
        {
            if (!json.IsArray())
            {
                return false;
            }
            Type element_type = type.GetElementType();
            // The array is sized from list_count up front and filled by index. A failing element
            // discards it.
            Array array = Array.CreateInstance(element_type, json.list_count);
            for (int i = 0; i < json.list_count; i++)
            {
                object element;
                if (!TryParseValue(json[i], element_type, out element))
                {
                    return false;
                }
                array.SetValue(element, i);
            }
            value = array;
            return true;
        }

        return TryParseScalar(json, type, out value);
    }

    private static bool TryParseScalar(JSONObject json, Type type, out object value)
    {
        value = null;
        if (type == typeof(string))
        {
            // Any node other than an object or array reads as a string, so numbers and bools are
            // accepted here and taken through AsString.
            if (json.type == JSONObject.Type.OBJECT || json.type == JSONObject.Type.ARRAY)
            {
                return false;
            }
            value = json.AsString();
            return true;
        }

        bool is_scalar = json.type == JSONObject.Type.NUMBER || json.type == JSONObject.Type.BOOL;
        if (json.type == JSONObject.Type.STRING)
        {
            double number;
            // A string node counts as a number only if its text parses as an invariant-culture
            // double. "2.5" and "1e3" pass, but "1,000" and "abc" do not.
            is_scalar = double.TryParse(json.str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number);
        }
        if (!is_scalar)
        {
            return false;
        }

        if (type == typeof(int)) { value = json.AsInt(); return true; }
        if (type == typeof(long)) { value = json.AsLong(); return true; }
        if (type == typeof(float)) { value = json.AsFloat(); return true; }
        if (type == typeof(double)) { value = (double)json.AsFloat(); return true; }
        // Any nonzero value is true: 2 reads as true and 0 as false.
        if (type == typeof(bool)) { value = json.AsLong() != 0; return true; }
        // In the default unchecked context these narrowing casts keep only the low bits. 70000
        // read as short gives 4464, and -1 read as uint gives 4294967295.
        if (type == typeof(short)) { value = (short)json.AsLong(); return true; }
        if (type == typeof(byte)) { value = (byte)json.AsLong(); return true; }
        if (type == typeof(uint)) { value = (uint)json.AsLong(); return true; }
        if (type == typeof(ulong)) { value = (ulong)json.AsLong(); return true; }
        // Enum.ToObject accepts numbers that no member is defined for, so an undefined value still
        // reads as that enum.
        if (type.IsEnum) { value = Enum.ToObject(type, json.AsLong()); return true; }
        return false;
    }

    private static bool TryParseKey(string key_text, Type type, out object key)
    {
        key = null;
        if (type == typeof(string))
        {
            key = key_text;
            return true;
        }
        long number;
        // Keys of any type other than string must be integer text. An int key takes the low 32
        // bits of the parsed long, so "4294967297" becomes 1.
        if (!long.TryParse(key_text, out number))
        {
            return false;
        }
        if (type == typeof(int)) { key = (int)number; return true; }
        if (type == typeof(long)) { key = number; return true; }
        if (type.IsEnum) { key = Enum.ToObject(type, number); return true; }
        // Only string, int, long and enum keys are supported. Any other key type fails the table.
        return false;
    }

    /// <summary>
    /// The value as JSON: lists as arrays, dictionaries as objects, a BaseData struct as the JSON
    /// text its ToString gives, null as a null node.
    /// </summary>
    public static JSONObject ToJson<T>(T value)
    {
        // The typed overloads all box the value and forward to ToJson(object), which decides by
        // the runtime type alone.
        return ToJson((object)value);
    }

    public static JSONObject ToJson<T>(List<T> value)
    {
        return ToJson((object)value);
    }

    public static JSONObject ToJson<T>(Dictionary<int, T> value)
    {
        return ToJson((object)value);
    }

    public static JSONObject ToJson<T>(Dictionary<long, T> value)
    {
        return ToJson((object)value);
    }

    public static JSONObject ToJson<T>(Dictionary<string, T> value)
    {
        return ToJson((object)value);
    }

    public static JSONObject ToJson(object value)
    {
        if (value == null)
        {
            return new JSONObject(JSONObject.Type.NULL);
        }
        // A JSONObject is returned as the same node, not a copy.
        if (value is JSONObject)
        {
            return (JSONObject)value;
        }
        // Strings must be caught before the IEnumerable branch below, which would otherwise write
        // a string as an array of its characters.
        if (value is string)
        {
            return JSONObject.StringJson((string)value);
        }
        if (value is bool)
        {
            return new JSONObject((bool)value);
        }
        // Enums are written by their number, the form that TryParseScalar reads back through
        // Enum.ToObject.
        if (value is int || value is short || value is byte || value is Enum)
        {
            return new JSONObject(Convert.ToInt32(value));
        }
        if (value is long || value is uint || value is ulong)
        {
            return new JSONObject(Convert.ToInt64(value));
        }
        if (value is float)
        {
            return new JSONObject((float)value);
        }
        if (value is double)
        {
            return new JSONObject((double)value);
        }
        // IDictionary is checked before IEnumerable for the same reason as strings. Keys are
        // written with ToString, so an int key 5 becomes "5", which TryParseKey reads back as 5.
        if (value is IDictionary)
        {
            JSONObject node = new JSONObject(JSONObject.Type.OBJECT);
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                node.AddField(entry.Key.ToString(), ToJson(entry.Value));
            }
            return node;
        }
        if (value is IEnumerable)
        {
            JSONObject node = new JSONObject(JSONObject.Type.ARRAY);
            foreach (object element in (IEnumerable)value)
            {
                node.Add(ToJson(element));
            }
            return node;
        }
        // Anything else is written through its ToString. Text that parses to a valid JSON node is
        // used as that node, and any other text becomes a string node.
        string text = value.ToString();
        JSONObject parsed = new JSONObject(text);
        if (JSONObject.IsValid(parsed))
        {
            return parsed;
        }
        return JSONObject.StringJson(text);
    }
}
