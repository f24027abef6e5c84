using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Helpers the windows share to lay out NGUI widgets (one below or beside another, a background
/// sized to its content), to colour and style labels, and to show the small common pieces: the
/// loading spinner, lock masks, troop type and VIP icons, the dragon model.
/// </summary>
public class UiUtil
{
    /// <summary>
    /// Named colours of the buttons and tabs; GetEnumColor gives their Color.
    /// </summary>
    public enum RgbColorStr
    {
        Yellow,
        Orange,
    }

    /// <summary>
    /// Colours named with their red, green and blue values.
    /// </summary>
    public enum ENUM_COLOR
    {
        DARK_GREEN_240_255_232,
    }

    /// <summary>
    /// Label colours used across the windows.
    /// </summary>
    public static class StaticColor
    {
        public static readonly Color Color_GT_Green1 = new Color(0.40f, 0.86f, 0.16f, 1f);
        public static readonly Color Color_GT_Black1 = new Color(0.16f, 0.12f, 0.08f, 1f);
        public static readonly Color Color_Grey = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static readonly Color White = Color.white;
    }

    // The colours InsertColorForString takes by index, as NGUI colour codes (RRGGBB).
    private static readonly string[] s_color_codes = new string[]
    {
        "FFE08A",   // 0 yellow
        "6ACA29",   // 1 green
        "D23737",   // 2 red
        "FFFFFF",   // 3 white
        "4B340E",   // 4 brown
        "32C0DC",   // 5 blue
        "ED9312",   // 6 orange
        "9A9A9A",   // 7 grey
        "FF2A00",   // 8 bright red
        "127807",   // 9 dark green
        "3673FF",   // 10 deep blue
        "D9FDFF",   // 11 pale blue
        "B50D00",   // 12 dark red
        "FFC800",   // 13 gold
    };

    // Name of the loading spinner that LoadWeadLoad puts in place of a waiting button.
    public const string WEAK_LOAD_NAME = "weak_load";
    private const string WEAK_LOAD_PREFAB = "prefab/ui/common/weak_load";
    private const string EQUIP_ITEM_PREFAB = "prefab/ui/common/equip_item";
    private const string LOCK_MASK_NAME = "lock_mask";

    #region colour
    /// <summary>
    /// A colour from "#RRGGBB" or "#RRGGBBAA" (the # may be left out); white when it cannot be
    /// read.
    /// </summary>
    public static Color IntToColor(string color_str)
    {
        if (string.IsNullOrEmpty(color_str))
        {
            return Color.white;
        }
        string hex = color_str.TrimStart('#');
        uint value;
        if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out value))
        {
            return Color.white;
        }
        if (hex.Length == 6)
        {
            value = (value << 8) | 0xFF;
        }
        return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
    }

    public static Color GetEnumColor(RgbColorStr color)
    {
        switch (color)
        {
            case RgbColorStr.Yellow:
                return new Color(1f, 0.88f, 0.54f, 1f);
            case RgbColorStr.Orange:
                return new Color(0.93f, 0.58f, 0.07f, 1f);
        }
        return Color.white;
    }

    /// <summary>
    /// The colour with that index, as InsertColorForString colours text; white for an index it
    /// does not have.
    /// </summary>
    public static Color GetEnumColor(int color_index)
    {
        if (color_index < 0 || color_index >= s_color_codes.Length)
        {
            return Color.white;
        }
        return IntToColor("#" + s_color_codes[color_index]);
    }

    /// <summary>
    /// The colour its name spells: NAME_R_G_B.
    /// </summary>
    public static Color GetEnumColor(ENUM_COLOR color)
    {
        string[] parts = color.ToString().Split('_');
        int r = 255, g = 255, b = 255;
        if (parts.Length >= 3)
        {
            int.TryParse(parts[parts.Length - 3], out r);
            int.TryParse(parts[parts.Length - 2], out g);
            int.TryParse(parts[parts.Length - 1], out b);
        }
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }

    private static string ColorToCode(Color color)
    {
        int r = Mathf.Clamp(Mathf.RoundToInt(color.r * 255f), 0, 255);
        int g = Mathf.Clamp(Mathf.RoundToInt(color.g * 255f), 0, 255);
        int b = Mathf.Clamp(Mathf.RoundToInt(color.b * 255f), 0, 255);
        return r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
    }

    /// <summary>
    /// The text wrapped in the NGUI colour code of the colour with that index.
    /// </summary>
    public static string InsertColorForString(int color_index, string str)
    {
        string code = (color_index >= 0 && color_index < s_color_codes.Length) ? s_color_codes[color_index] : "FFFFFF";
        return "[" + code + "]" + str + "[-]";
    }

    public static string InsertColorForString(Color color, string str)
    {
        return "[" + ColorToCode(color) + "]" + str + "[-]";
    }
    #endregion

    #region label
    public static string GetLabel(Transform trans)
    {
        UILabel label = trans != null ? trans.GetComponent<UILabel>() : null;
        return label != null ? label.text : string.Empty;
    }

    public static void SetLabel(Transform trans, string text)
    {
        UILabel label = trans != null ? trans.GetComponent<UILabel>() : null;
        if (label != null)
        {
            label.text = text;
        }
    }

    // The colour words of the style names, longest first so that LightYellow wins over Yellow.
    private static readonly string[] s_style_colors = new string[]
    {
        "BackGroundWhite", "GrayWhite", "LightYellow", "Yellow", "Brown", "White", "Red", "Gray",
        "Green", "Blue", "Black", "Pink",
    };

    private static Color GetStyleColor(string color_word)
    {
        switch (color_word)
        {
            case "Brown": return IntToColor("#4B340E");
            case "Red": return IntToColor("#D23737");
            case "Gray": return IntToColor("#9A9A9A");
            case "GrayWhite": return IntToColor("#D9D9D9");
            case "White": return Color.white;
            case "BackGroundWhite": return IntToColor("#F5EEDC");
            case "Yellow": return IntToColor("#FFE08A");
            case "LightYellow": return IntToColor("#FFF1C4");
            case "Green": return IntToColor("#6ACA29");
            case "Blue": return IntToColor("#32C0DC");
            case "Black": return IntToColor("#1E1710");
            case "Pink": return IntToColor("#FF8AC8");
        }
        return Color.white;
    }

    /// <summary>
    /// Applies the style its name spells: the colour word, the point size, N or B after it for
    /// normal or bold, and Outline or Shadow for the effect. Parts a name does not carry are left
    /// as the label has them.
    /// </summary>
    public static void SetLabelStyle(Transform trans, LabelStyle style)
    {
        UILabel label = trans != null ? trans.GetComponent<UILabel>() : null;
        if (label == null || style == LabelStyle.None)
        {
            return;
        }
        string name = style.ToString();
        for (int i = 0; i < s_style_colors.Length; i++)
        {
            if (name.Contains(s_style_colors[i]))
            {
                label.color = GetStyleColor(s_style_colors[i]);
                break;
            }
        }
        int digit_start = -1;
        int digit_end = -1;
        for (int i = 0; i < name.Length; i++)
        {
            if (char.IsDigit(name[i]))
            {
                if (digit_start < 0)
                {
                    digit_start = i;
                }
                digit_end = i;
            }
            else if (digit_start >= 0)
            {
                break;
            }
        }
        if (digit_start >= 0)
        {
            int size;
            if (int.TryParse(name.Substring(digit_start, digit_end - digit_start + 1), out size))
            {
                label.fontSize = size;
            }
            if (digit_end + 1 < name.Length)
            {
                char weight = name[digit_end + 1];
                if (weight == 'B' || weight == 'b')
                {
                    label.fontStyle = FontStyle.Bold;
                }
                else if (weight == 'N' || weight == 'n')
                {
                    label.fontStyle = FontStyle.Normal;
                }
            }
        }
        if (name.Contains("Outline"))
        {
            label.effectStyle = UILabel.Effect.Outline;
        }
        else if (name.Contains("Shadow"))
        {
            label.effectStyle = UILabel.Effect.Shadow;
        }
        else
        {
            label.effectStyle = UILabel.Effect.None;
        }
    }

    /// <summary>
    /// The text cut to max_len characters, with "..." in place of the rest.
    /// </summary>
    public static string ConstrainString(string str, int max_len)
    {
        if (string.IsNullOrEmpty(str) || str.Length <= max_len)
        {
            return str;
        }
        return str.Substring(0, Mathf.Max(0, max_len)) + "...";
    }

    /// <summary>
    /// As ConstrainString, but a cut never splits an NGUI colour code or a surrogate pair, and
    /// the dots are added only with add_dot. Null gives an empty text.
    /// </summary>
    public static string ConstrainStringSafe(string str, int max_len, bool add_dot = false)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder();
        int count = 0;
        int i = 0;
        while (i < str.Length)
        {
            // A colour code such as [FFFFFF] or [-] counts for no characters.
            if (str[i] == '[')
            {
                int close = str.IndexOf(']', i);
                if (close > i && (close - i == 2 || close - i == 7))
                {
                    builder.Append(str, i, close - i + 1);
                    i = close + 1;
                    continue;
                }
            }
            if (count >= max_len)
            {
                if (add_dot)
                {
                    builder.Append("...");
                }
                return builder.ToString();
            }
            if (char.IsHighSurrogate(str[i]) && i + 1 < str.Length)
            {
                builder.Append(str, i, 2);
                i += 2;
            }
            else
            {
                builder.Append(str[i]);
                i++;
            }
            count++;
        }
        return builder.ToString();
    }

    /// <summary>
    /// Puts the second label right after the first, as if they were one text.
    /// </summary>
    public static void MergeTwoLabels(Transform first, Transform second)
    {
        SetWidgetLeftRight(first, second, 0f, true);
    }

    /// <summary>
    /// Shows the titles of a mail sender in the title root: the first title's icon and name,
    /// aligned to the right for the player's own mail and to the left for others'.
    /// </summary>
    public static void SetTitle(Transform title_root, List<Title> title_list, bool send_self)
    {
        if (title_root == null)
        {
            return;
        }
        UITransform root = new UITransform(title_root);
        if (title_list == null || title_list.Count == 0)
        {
            root.active = false;
            return;
        }
        root.active = true;
        Title title = title_list[0];
        root["title_icon"].icon = title.m_icon_name;
        root["title_name"].text = title.m_name;
        UILabel label = root["title_name"].transform.GetComponent<UILabel>();
        if (label != null)
        {
            label.alignment = send_self ? NGUIText.Alignment.Right : NGUIText.Alignment.Left;
        }
    }
    #endregion

    #region layout
    private static Bounds GetBounds(Transform trans)
    {
        return NGUIMath.CalculateAbsoluteWidgetBounds(trans);
    }

    /// <summary>
    /// Puts down below up, gap units apart (a negative gap overlaps them). With move_down the
    /// lower one moves; else the upper one moves above the lower.
    /// </summary>
    public static void SetWidgetUpDown(Transform up, Transform down, float gap = 0f, bool move_down = true)
    {
        if (up == null || down == null)
        {
            return;
        }
        Bounds up_bounds = GetBounds(up);
        Bounds down_bounds = GetBounds(down);
        float world_gap = gap * (move_down ? down.lossyScale.y : up.lossyScale.y);
        if (move_down)
        {
            float delta = (up_bounds.min.y - world_gap) - down_bounds.max.y;
            down.position = down.position + new Vector3(0f, delta, 0f);
        }
        else
        {
            float delta = (down_bounds.max.y + world_gap) - up_bounds.min.y;
            up.position = up.position + new Vector3(0f, delta, 0f);
        }
    }

    /// <summary>
    /// Puts right beside left, gap units apart. With move_right the right one moves; else the
    /// left one moves before the right.
    /// </summary>
    public static void SetWidgetLeftRight(Transform left, Transform right, float gap = 0f, bool move_right = true)
    {
        if (left == null || right == null)
        {
            return;
        }
        Bounds left_bounds = GetBounds(left);
        Bounds right_bounds = GetBounds(right);
        float world_gap = gap * (move_right ? right.lossyScale.x : left.lossyScale.x);
        if (move_right)
        {
            float delta = (left_bounds.max.x + world_gap) - right_bounds.min.x;
            right.position = right.position + new Vector3(delta, 0f, 0f);
        }
        else
        {
            float delta = (right_bounds.min.x - world_gap) - left_bounds.max.x;
            left.position = left.position + new Vector3(delta, 0f, 0f);
        }
    }

    /// <summary>
    /// Places child inside parent's rectangle at the pivot's corner or side, offset inward by x
    /// and y.
    /// </summary>
    public static void SetWidgetInternalAnchor(Transform parent, Transform child, float x, float y, UIWidget.Pivot pivot)
    {
        if (parent == null || child == null)
        {
            return;
        }
        Bounds parent_bounds = GetBounds(parent);
        Bounds child_bounds = GetBounds(child);
        float scale_x = child.lossyScale.x;
        float scale_y = child.lossyScale.y;
        Vector3 target = child_bounds.center;
        string pivot_name = pivot.ToString();
        if (pivot_name.Contains("Left"))
        {
            target.x = parent_bounds.min.x + x * scale_x + child_bounds.extents.x;
        }
        else if (pivot_name.Contains("Right"))
        {
            target.x = parent_bounds.max.x - x * scale_x - child_bounds.extents.x;
        }
        else
        {
            target.x = parent_bounds.center.x + x * scale_x;
        }
        if (pivot_name.StartsWith("Top"))
        {
            target.y = parent_bounds.max.y - y * scale_y - child_bounds.extents.y;
        }
        else if (pivot_name.StartsWith("Bottom"))
        {
            target.y = parent_bounds.min.y + y * scale_y + child_bounds.extents.y;
        }
        else
        {
            target.y = parent_bounds.center.y + y * scale_y;
        }
        Vector3 delta = target - child_bounds.center;
        child.position = child.position + new Vector3(delta.x, delta.y, 0f);
    }

    /// <summary>
    /// Moves the children of the root so that together they are centred on it horizontally.
    /// </summary>
    public static void TransformContentAllignCenter(Transform root)
    {
        if (root == null || root.childCount == 0)
        {
            return;
        }
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(root);
        float offset = -bounds.center.x;
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            child.localPosition = child.localPosition + new Vector3(offset, 0f, 0f);
        }
    }

    /// <summary>
    /// The position of target in the space of local_root (both under common_root).
    /// </summary>
    public static Vector3 GetLocalPostionByCommonRoot(Transform target, Transform local_root, Transform common_root)
    {
        Vector3 common_pos = common_root.InverseTransformPoint(target.position);
        return local_root.InverseTransformPoint(common_root.TransformPoint(common_pos));
    }

    private static Vector2 GetContentSize(Transform content)
    {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(content);
        return new Vector2(bounds.size.x, bounds.size.y);
    }

    /// <summary>
    /// Makes the background as high as the content plus border (and extra), kept between
    /// min_height and max_height. With keep_top its top edge stays where it was.
    /// </summary>
    public static void SetBackgroundHeight(Transform content, Transform background, float border = 0f, float extra = 0f, bool keep_top = true, int min_height = 0, int max_height = int.MaxValue)
    {
        UIWidget bg = background != null ? background.GetComponent<UIWidget>() : null;
        if (content == null || bg == null)
        {
            return;
        }
        int old_height = bg.height;
        int new_height = Mathf.Clamp(Mathf.CeilToInt(GetContentSize(content).y + border + extra), min_height, max_height);
        bg.height = new_height;
        if (keep_top)
        {
            // Only a widget whose pivot is not on its top edge moves when it grows.
            string pivot_name = bg.pivot.ToString();
            float shift = 0f;
            if (pivot_name.StartsWith("Bottom"))
            {
                shift = old_height - new_height;
            }
            else if (!pivot_name.StartsWith("Top"))
            {
                shift = (old_height - new_height) * 0.5f;
            }
            background.localPosition = background.localPosition + new Vector3(0f, shift, 0f);
        }
    }

    /// <summary>
    /// Makes the background as wide as the content plus border (and extra).
    /// </summary>
    public static void SetBackgroundWidth(Transform content, Transform background, float border = 0f, float extra = 0f)
    {
        UIWidget bg = background != null ? background.GetComponent<UIWidget>() : null;
        if (content == null || bg == null)
        {
            return;
        }
        bg.width = Mathf.CeilToInt(GetContentSize(content).x + border + extra);
    }

    /// <summary>
    /// Makes the background as large as the content plus the border in each direction.
    /// </summary>
    public static void SetBackgroundSize(Transform content, Transform background, Vector2 border)
    {
        UIWidget bg = background != null ? background.GetComponent<UIWidget>() : null;
        if (content == null || bg == null)
        {
            return;
        }
        Vector2 size = GetContentSize(content);
        bg.width = Mathf.CeilToInt(size.x + border.x);
        bg.height = Mathf.CeilToInt(size.y + border.y);
    }

    /// <summary>
    /// Sizes the background widget around the label with border_x and border_y on each side.
    /// </summary>
    public static void AdaptWidgetSize(Transform label_trans, Transform bg_trans, int border_x, int border_y)
    {
        UIWidget label = label_trans != null ? label_trans.GetComponent<UIWidget>() : null;
        UIWidget bg = bg_trans != null ? bg_trans.GetComponent<UIWidget>() : null;
        if (label == null || bg == null)
        {
            return;
        }
        bg.width = label.width + border_x * 2;
        bg.height = label.height + border_y * 2;
    }

    /// <summary>
    /// Sets the sprite to its own size, then scales that size by size.
    /// </summary>
    public static void SetObjAdaptSpriteSize(Transform trans, float size)
    {
        UISprite sprite = trans != null ? trans.GetComponent<UISprite>() : null;
        if (sprite == null)
        {
            return;
        }
        sprite.MakePixelPerfect();
        sprite.width = Mathf.RoundToInt(sprite.width * size);
        sprite.height = Mathf.RoundToInt(sprite.height * size);
    }

    /// <summary>
    /// Shadows of list items overlap the next item, so an item further down the list draws under
    /// the one above it.
    /// </summary>
    public static void SetShadowItemDepth(Transform trans, int index)
    {
        UIWidget widget = trans != null ? trans.GetComponent<UIWidget>() : null;
        if (widget != null)
        {
            widget.depth = -index;
        }
    }

    /// <summary>
    /// Whether the window covers the whole screen: its widgets are at least as large as the UI
    /// root's screen.
    /// </summary>
    public static bool IsFullScreenWindow(Transform window)
    {
        if (window == null)
        {
            return false;
        }
        UIRoot root = window.GetComponentInParent<UIRoot>();
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(window);
        float screen_width = root != null ? root.manualWidth : Screen.width;
        float screen_height = root != null ? root.manualHeight : Screen.height;
        return bounds.size.x >= screen_width && bounds.size.y >= screen_height;
    }

    /// <summary>
    /// Makes the panel that draws the object draw its widgets again.
    /// </summary>
    public static void UpdatePanel(Transform trans)
    {
        if (trans == null)
        {
            return;
        }
        UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < widgets.Length; i++)
        {
            widgets[i].MarkAsChanged();
        }
    }
    #endregion

    #region click
    /// <summary>
    /// Turns the colliders of the object and all its children on or off, and gives back the
    /// object's own collider.
    /// </summary>
    public static BoxCollider SetClickable(Transform trans, bool is_clickable = true)
    {
        if (trans == null)
        {
            return null;
        }
        BoxCollider[] colliders = trans.GetComponentsInChildren<BoxCollider>(true);
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = is_clickable;
        }
        return trans.GetComponent<BoxCollider>();
    }

    public static BoxCollider SetClickable(GameObject go, bool is_clickable = true)
    {
        return go != null ? SetClickable(go.transform, is_clickable) : null;
    }

    /// <summary>
    /// Turns only the object's own collider on or off.
    /// </summary>
    public static void SetSelfClickable(Transform trans, bool clickable)
    {
        BoxCollider collider = trans != null ? trans.GetComponent<BoxCollider>() : null;
        if (collider != null)
        {
            collider.enabled = clickable;
        }
    }

    /// <summary>
    /// Shows the lock mask (the child lock_mask) over an item that cannot be used yet.
    /// </summary>
    public static void SetLockMask(Transform trans)
    {
        SetMask(trans, true);
    }

    public static void SetUnLockMask(Transform trans)
    {
        SetMask(trans, false);
    }

    private static void SetMask(Transform trans, bool locked)
    {
        if (trans == null)
        {
            return;
        }
        Transform mask = trans.Find(LOCK_MASK_NAME);
        if (mask != null)
        {
            Util.SetActive(mask, locked);
        }
    }
    #endregion

    #region hierarchy
    public static void SetParent(GameObject child, Transform parent)
    {
        if (child == null)
        {
            return;
        }
        child.transform.parent = parent;
        child.transform.localPosition = Vector3.zero;
        child.transform.localScale = Vector3.one;
        child.transform.localRotation = Quaternion.identity;
        if (parent != null)
        {
            Util.SetLayer(child, parent.gameObject.layer);
        }
    }

    /// <summary>
    /// Destroys every child of the root, at once with immediate, else at the end of the frame.
    /// </summary>
    public static void RemoveAllChildObject(GameObject root, bool immediate = false)
    {
        if (root == null)
        {
            return;
        }
        Transform trans = root.transform;
        for (int i = trans.childCount - 1; i >= 0; i--)
        {
            GameObject child = trans.GetChild(i).gameObject;
            if (immediate)
            {
                UnityEngine.Object.DestroyImmediate(child);
            }
            else
            {
                child.transform.parent = null;
                UnityEngine.Object.Destroy(child);
            }
        }
    }

    public static void DestroyImmediateAllChild(Transform root)
    {
        if (root != null)
        {
            RemoveAllChildObject(root.gameObject, true);
        }
    }

    /// <summary>
    /// Sets the camera object's layer and makes its camera draw only that layer.
    /// </summary>
    public static void SetUICameraLayer(GameObject camera_obj, int layer)
    {
        if (camera_obj == null)
        {
            return;
        }
        camera_obj.layer = layer;
        Camera camera = camera_obj.GetComponent<Camera>();
        if (camera != null)
        {
            camera.cullingMask = 1 << layer;
        }
    }
    #endregion

    #region common pieces
    /// <summary>
    /// Puts the loading spinner at the position under parent, sized to the bounds of what it
    /// stands for, and gives it back.
    /// </summary>
    public static GameObject LoadWeadLoad(Transform parent, Vector3 local_pos, Bounds bounds)
    {
        GameObject obj = ResourceManager.LoadInstantiate(WEAK_LOAD_PREFAB);
        if (obj == null)
        {
            return null;
        }
        obj.name = WEAK_LOAD_NAME;
        SetParent(obj, parent);
        obj.transform.localPosition = local_pos + bounds.center;
        UIWidget widget = obj.GetComponent<UIWidget>();
        if (widget != null && bounds.size.x > 0 && bounds.size.y > 0)
        {
            widget.width = Mathf.RoundToInt(bounds.size.x);
            widget.height = Mathf.RoundToInt(bounds.size.y);
        }
        return obj;
    }

    /// <summary>
    /// Removes the loading spinners under the object.
    /// </summary>
    public static void CleanWeakLoad(Transform trans)
    {
        if (trans == null)
        {
            return;
        }
        for (int i = trans.childCount - 1; i >= 0; i--)
        {
            Transform child = trans.GetChild(i);
            if (child.name == WEAK_LOAD_NAME)
            {
                UnityEngine.Object.DestroyImmediate(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Loads the dragon model of the skin under root, showing the loading spinner there until
    /// the model comes; the callback gets the model (null when there is none) and removes the
    /// spinner with CleanWeakLoad.
    /// </summary>
    public static void LoadDragonModel(GameObject root, int skin_id, Action<UnityEngine.Object> callback)
    {
        if (root != null)
        {
            LoadWeadLoad(root.transform, Vector3.zero, new Bounds());
        }
        string path = DragonModel.m_dragon_item_path + DragonModel.m_dragon_item_name + "_" + skin_id;
        ResourceManager.Load(path, delegate (UnityEngine.Object obj)
        {
            if (callback != null)
            {
                callback(obj);
            }
        });
    }

    /// <summary>
    /// Scales the particle effects under root by scale (particles do not follow the transform).
    /// </summary>
    public static void ScaleParticles(float scale, Transform root)
    {
        if (root == null)
        {
            return;
        }
        ParticleSystem[] particles = root.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].startSize = particles[i].startSize * scale;
        }
    }

    /// <summary>
    /// Puts the equipment item prefab under root, once.
    /// </summary>
    public static void LoadEquipItemPrefab(Transform root)
    {
        if (root == null || root.childCount > 0)
        {
            return;
        }
        GameObject obj = ResourceManager.LoadInstantiate(EQUIP_ITEM_PREFAB);
        if (obj != null)
        {
            SetParent(obj, root);
        }
    }

    /// <summary>
    /// Opens the purchase window of one IAP offer.
    /// </summary>
    public static void LoadIAP(int iap_id)
    {
        Hashtable param = new Hashtable();
        param.Add("iap_id", iap_id);
        MsgManager.Broadcast(MsgHelper.Action("LoadIAP", "action_open"), param);
    }

    /// <summary>
    /// Shows the troop category icon and one gem under gem_root for each tier.
    /// </summary>
    public static void SetTroopType(UITransform icon, int category, int tier, Transform gem_root)
    {
        if (icon != null)
        {
            icon.icon = DataUtil.GetIconName(ICON_TYPE.TROOP_CATEGORY, category);
        }
        if (gem_root != null)
        {
            for (int i = 0; i < gem_root.childCount; i++)
            {
                Util.SetActive(gem_root.GetChild(i), i < tier);
            }
        }
    }

    /// <summary>
    /// Shows the VIP level icon, grey while the VIP is not active; big picks the large icon.
    /// </summary>
    public static void SetVipLevelIcon(Transform trans, int level, bool is_active = true, bool big = false)
    {
        if (trans == null)
        {
            return;
        }
        UITransform icon = new UITransform(trans);
        icon.icon = DataUtil.GetIconName(big ? ICON_TYPE.VIP_BIG : ICON_TYPE.VIP_NUM, level);
        icon.color = is_active ? Color.white : StaticColor.Color_Grey;
    }

    /// <summary>
    /// Shows the first num of the marks (children named prefix1, prefix2 ...) under root and
    /// hides the rest.
    /// </summary>
    public static void SetMarkNumber(Transform root, string prefix, int num)
    {
        if (root == null)
        {
            return;
        }
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            int index;
            if (child.name.StartsWith(prefix) && int.TryParse(child.name.Substring(prefix.Length), out index))
            {
                Util.SetActive(child, index <= num);
            }
        }
    }

    /// <summary>
    /// Centres the num shown marks within width, item_width apart.
    /// </summary>
    public static void AdjustMarkPosition(Transform root, string prefix, int num, float width, float item_width)
    {
        if (root == null || num <= 0)
        {
            return;
        }
        float start = -item_width * (num - 1) * 0.5f;
        for (int i = 1; i <= num; i++)
        {
            Transform mark = root.Find(prefix + i);
            if (mark != null)
            {
                float x = Mathf.Clamp(start + item_width * (i - 1), -width * 0.5f, width * 0.5f);
                mark.localPosition = new Vector3(x, mark.localPosition.y, mark.localPosition.z);
            }
        }
    }
    #endregion
}
