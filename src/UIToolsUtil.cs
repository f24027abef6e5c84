using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Helpers for laying out list rows by their background pieces (UIAlignInfo).
/// </summary>
public class UIToolsUtil
{
    /// <summary>
    /// The name a background piece goes by in the spacing table: its sprite's name, else its
    /// texture's, else the object's; empty for none.
    /// </summary>
    public static string GetUIName(Transform trans)
    {
        if (trans == null)
        {
            return string.Empty;
        }
        UISprite[] sprites = trans.GetComponents<UISprite>();
        if (sprites.Length > 0 && !string.IsNullOrEmpty(sprites[0].spriteName))
        {
            return sprites[0].spriteName;
        }
        UITexture[] textures = trans.GetComponents<UITexture>();
        if (textures.Length > 0 && textures[0].mainTexture != null)
        {
            return textures[0].mainTexture.name;
        }
        return trans.name;
    }

    /// <summary>
    /// Reads the spacing table (Config/Block_Distance): one entry a line, "upper-lower" and the
    /// distance, split by ':', '=', ',' or a tab, e.g. "bg_a-bg_b:12". Lines that do not read are
    /// skipped.
    /// </summary>
    public static Dictionary<string, float> BlockDistanceParseFromTXT(string txt)
    {
        Dictionary<string, float> dic = new Dictionary<string, float>();
        if (string.IsNullOrEmpty(txt))
        {
            return dic;
        }
        string[] lines = txt.Split(new char[] { '\n', '\r', ';' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            int split = line.LastIndexOfAny(new char[] { ':', '=', ',', '\t' });
            if (split <= 0)
            {
                continue;
            }
            float distance;
            if (float.TryParse(line.Substring(split + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out distance))
            {
                dic[line.Substring(0, split)] = distance;
            }
        }
        return dic;
    }
}
