/*
 * Draws one cell of the server map. SetMapBlock reads the tile for the cell's coordinate from
 * ServerModel, then builds child objects under the named roots prepared in Init. These children
 * are the main prefab with its numbered animation pieces, a server type panel, an alliance flag, a
 * protection marker, a selection marker and a rotating title bubble. Each child is taken from, and
 * given back to, the pool in WorldMapCamera. The selection is shared across all instances through
 * static fields. Sorting orders come from the tile's row in GetDepth and are applied by SetDepth
 * once the children are placed.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SvrMapBlockControl : CellControl
{
    /// <summary>
    /// Prefab folder read by GetChild. Init overwrites any value set on the component.
    /// </summary>
    public string m_world_map_asset_path;

    /// <summary>
    /// Prefab folder read by both GetSvrChild overloads. Init sets it.
    /// </summary>
    public string m_svr_map_asset_path;

    /// <summary>
    /// Prefab folder read by GetAniChild for animation pieces.
    /// </summary>
    public string m_ani_path;

    public string m_texture_path;

    private string m_main_asset_path;

    private TransContainer m_ui_container;

    /// <summary>
    /// Tile id of the selected block, shared by every instance. SetSelectFlag compares it with each
    /// block's own tile id.
    /// </summary>
    private static int m_last_select_coord;

    private static bool m_select_cur_pos;

    /// <summary>
    /// Tile data for this cell, fetched again on every SetMapBlock. The setters read it without a
    /// null check, so it must be loaded before any of them run.
    /// </summary>
    private ServerBrief m_map_tile;

    private Transform m_level_lb;

    private Transform m_level_sp;

    private string main_asset;

    /// <summary>
    /// Handles to the pooled children placed in this block, which SetDepth uses to assign sorting
    /// orders. Being a struct field, its members are changed in place through this field.
    /// </summary>
    private SvrMapBlockControl.MapInstantObj m_map_ins_obj;

    /// <summary>
    /// Block size of the tile. Both the asset name suffix in scale_string and the click_root scale
    /// come from it.
    /// </summary>
    private int m_scale_value;

    private int m_my_min_length = 128;

    /// <summary>
    /// Scale given to the main prefab and its animation pieces on type 101 tiles.
    /// </summary>
    private Vector3 m_scale = new Vector3(0.8f, 0.8f, 0.8f);

    /// <summary>
    /// Pool asset name placed under main_root when the tile is not valid, so the cell still has a
    /// click target.
    /// </summary>
    private string empty_click_node = "empty_click_node";

    /// <summary>
    /// The select_root of the block that holds the selection marker, shared by all instances. The
    /// next block to take the selection empties it.
    /// </summary>
    private static GameObject m_last_select_obj = null;

    /// <summary>
    /// Index into the title list, chosen by ChangeBubble from game time.
    /// </summary>
    private int m_index = -1;

    /// <summary>
    /// Creates the handle struct and the child container, sets the asset folders, and passes the
    /// root names that the other methods look up by key. It must run before SetMapBlock.
    /// </summary>
    public override void Init()
    {
        this.m_map_ins_obj = new SvrMapBlockControl.MapInstantObj(true);
        this.m_ui_container = new TransContainer(base.transform);
        this.m_svr_map_asset_path = "prefab/scene/ServerMap/Prefab/";
        this.m_world_map_asset_path = "prefab/scene/WorldMap/Prefab/";
        this.m_ani_path = "prefab/scene/WorldMap/Animation/";
        this.m_texture_path = "texture/";
        this.m_ui_container.Prepare(new string[]
        {
            "main_root",
            "protect_root",
            "select_root",
            "alliance_root",
            "type_root",
            "click_root",
            "svr_status_desc",
            "bubble_root"
        });
    }

    /// <summary>
    /// Broadcasts the ServerMap block-click action, with this game object under the key "block".
    /// </summary>
    private void OnClick()
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("block", base.gameObject);
        MsgManager.Broadcast(MsgHelper.Action("ServerMap", "action_block_click"), hashtable);
    }

    /// <summary>
    /// Suffix added to asset names for larger blocks. A block size of 3 gives "-3"; a size of 1 or
    /// less gives an empty string, so the base asset name is used.
    /// </summary>
    private string scale_string
    {
        get
        {
            if (this.m_scale_value > 1)
            {
                return "-" + this.m_scale_value;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Rebuilds this cell from the tile whose coordinate is encoded in the root's name. The order
    /// matters: m_map_tile and m_scale_value are set before the setters, which all read them.
    /// SetZAxis runs last because SetDepth needs the children that SetMainAsset, SetAllianceFlag
    /// and SetProtectFlag have placed.
    /// </summary>
    public override void SetMapBlock(bool force = false)
    {
        Coord coord = MapBlockCreate.NameToCoord(this.m_ui_container.root.transform.name);
        this.m_map_tile = ServerModel.GetServerTile(CityModel.CoordToId(coord));
        // Types 0 and 1 are world-map tiles; every other type uses the server-map folder.
        if (this.m_map_tile.m_type == 0 || this.m_map_tile.m_type == 1)
        {
            this.m_main_asset_path = this.m_world_map_asset_path;
        }
        else
        {
            this.m_main_asset_path = this.m_svr_map_asset_path;
        }
        // A tile with x outside 1..500 or y outside 1..1200 only has its root hidden. Nothing else
        // is updated, so any old children stay in place but are not shown.
        if (this.m_map_tile.m_tile_coord.m_x < 1 || this.m_map_tile.m_tile_coord.m_x > 500 || this.m_map_tile.m_tile_coord.m_y < 1 || this.m_map_tile.m_tile_coord.m_y > 1200)
        {
            this.m_ui_container.root.selfActive = false;
            return;
        }
        this.m_ui_container.root.selfActive = true;
        this.m_scale_value = this.m_map_tile.m_block_size;
        // City-heart type 2 empties every pooled root and only updates clickability, which
        // SetClickable turns off for this type.
        if (this.m_map_tile.m_city_heart_type == 2)
        {
            this.ReturnAllChild();
            this.SetClickable();
            return;
        }
        this.SetMainAsset();
        this.SetType();
        this.SetAllianceFlag();
        this.SetProtectFlag();
        this.SetSelectFlag();
        this.SetCityBubble();
        this.SetClickable();
        this.SetZAxis();
    }

    /// <summary>
    /// Empties the roots that hold pooled assets. The click_root and svr_status_desc roots are left
    /// as they are.
    /// </summary>
    private void ReturnAllChild()
    {
        this.ReturnChild(this.m_ui_container["main_root"].transform);
        this.ReturnChild(this.m_ui_container["protect_root"].transform);
        this.ReturnChild(this.m_ui_container["select_root"].transform);
        this.ReturnChild(this.m_ui_container["alliance_root"].transform);
        this.ReturnChild(this.m_ui_container["type_root"].transform);
        this.ReturnChild(this.m_ui_container["bubble_root"].transform);
    }

    /// <summary>
    /// Server type 3 leaves the alliance root untouched. For any other type the flag is rebuilt:
    /// old children go back to the pool, and if the tile has an alliance name, a small flag icon
    /// with the size suffix is placed 50 units left of the root.
    /// </summary>
    private void SetAllianceFlag()
    {
        if (this.m_map_tile.m_svr_type == 3)
        {
            return;
        }
        this.ReturnChild(this.m_ui_container["alliance_root"].transform);
        this.m_map_ins_obj.m_alliance_flag = null;
        if (!string.IsNullOrEmpty(this.m_map_tile.m_alliance))
        {
            string text = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_FLAG_SMALL, this.m_map_tile.m_alliance_flag_id);
            string asset_name = text + this.scale_string;
            Transform child = this.GetChild(asset_name, true);
            // A missing flag prefab is logged by GetChild, and the block is left without a flag.
            if (child == null)
            {
                return;
            }
            this.m_map_ins_obj.m_alliance_flag = child.gameObject;
            child.parent = this.m_ui_container["alliance_root"].transform;
            child.localPosition = Vector3.left * 50f;
        }
    }

    /// <summary>
    /// Records this tile as the shared selection and redraws its marker. The block that held the
    /// marker before loses it when this block's SetSelectFlag empties that block's root.
    /// </summary>
    public override void SetSelected()
    {
        SvrMapBlockControl.m_last_select_coord = this.m_map_tile.m_tile_id;
        this.SetSelectFlag();
    }

    /// <summary>
    /// Only updates the shared selection id. The marker appears when the block for that tile next
    /// runs SetSelectFlag.
    /// </summary>
    public static void SetSelectedChild(int tile_id)
    {
        SvrMapBlockControl.m_last_select_coord = tile_id;
    }

    /// <summary>
    /// Returns the given position raised by 508 units on y (254 times 2).
    /// </summary>
    private Vector3 SetMovePosition(Vector3 v3)
    {
        Vector3 zero = Vector3.zero;
        zero += Vector3.up * 254f * 2f;
        return v3 + zero;
    }

    /// <summary>
    /// Places the tile's main prefab and its numbered animation pieces under main_root. If
    /// main_root already has a child with the asset's name, that child is reused instead of being
    /// rebuilt.
    /// </summary>
    private void SetMainAsset()
    {
        Transform transform = this.m_ui_container["main_root"].transform;
        string text = this.m_map_tile.m_main_asset;
        // With no asset name, main_root is emptied and the tracked handles are cleared.
        if (string.IsNullOrEmpty(text))
        {
            this.ReturnChild(this.m_ui_container["main_root"].transform);
            this.m_map_ins_obj.m_main_asset = null;
            this.m_map_ins_obj.m_animation_list.Clear();
            return;
        }
        // Looks for a child by the asset name. A missing or different asset triggers a full
        // rebuild.
        if (this.m_ui_container["main_root"][text] == null)
        {
            this.ReturnChild(transform);
            this.m_map_ins_obj.m_main_asset = null;
            this.m_map_ins_obj.m_animation_list.Clear();
            // A valid tile loads its real prefab; an invalid tile gets the empty click node
            // instead.
            if (this.m_map_tile.m_is_valid)
            {
                Transform transform2 = null;
                // Types 0, 1 and 101 take the main prefab from the world-map folder; other types
                // take it from the server-map folder.
                if (this.LoadAssetFromWorldMap())
                {
                    transform2 = this.GetChild(text, true);
                }
                else
                {
                    transform2 = this.GetSvrChild(text, true);
                }

                // A missing prefab returns here, leaving main_root empty and the root's
                // clickability unchanged.
                if (transform2 == null)
                {
                    return;
                }
                this.m_map_ins_obj.m_main_asset = transform2.gameObject;
                this.m_ui_container[transform2].parent = transform.transform;
                this.m_map_ins_obj.m_animation_list.Clear();
                if (this.m_map_tile.m_type == 101)
                {
                    this.m_ui_container[transform2].transform.localScale = this.m_scale;
                }
                // Animation pieces are named with the suffixes -a1, -a2 and so on, and are loaded
                // until the first missing number. For example, if "x-a1" and "x-a2" exist but
                // "x-a3" does not, two pieces are added. Passing force_need as false keeps that
                // final miss out of the error log.
                int num = 1;
                while (true)
                {
                    Transform transform3 = null;
                    if (this.LoadAssetFromWorldMap())
                    {
                        transform3 = this.GetAniChild(text + "-a" + num, false);
                    }
                    else
                    {
                        transform3 = this.GetSvrChild(text + "-a" + num, false);
                    }

                    if (transform3 == null)
                    {
                        break;
                    }
                    this.m_map_ins_obj.m_animation_list.Add(transform3.gameObject);
                    this.m_ui_container[transform3].parent = transform.transform;
                    this.m_ui_container[transform3].transform.localPosition = Vector3.zero;
                    if (this.m_map_tile.m_type == 101)
                    {
                        this.m_ui_container[transform3].transform.localScale = this.m_scale;
                    }
                    num++;
                }
                // The same scan for pieces named -p1, -p2 and so on. They join the list after the
                // -a pieces, so SetDepth gives them higher sorting orders.
                int num2 = 1;
                while (true)
                {
                    Transform transform4 = null;
                    if (this.LoadAssetFromWorldMap())
                    {
                        transform4 = this.GetAniChild(text + "-p" + num2, false);
                    }
                    else
                    {
                        transform4 = this.GetSvrChild(text + "-p" + num2, false);
                    }

                    if (transform4 == null)
                    {
                        break;
                    }
                    this.m_map_ins_obj.m_animation_list.Add(transform4.gameObject);
                    this.m_ui_container[transform4].parent = transform.transform;
                    this.m_ui_container[transform4].transform.localPosition = Vector3.zero;
                    if (this.m_map_tile.m_type == 101)
                    {
                        this.m_ui_container[transform4].transform.localScale = this.m_scale;
                    }
                    num2++;
                }
            }
            else
            {
                // An invalid tile still gets a click target, taken from the world-map folder.
                Transform child = this.GetChild(this.empty_click_node, true);
                if (child == null)
                {
                    return;
                }
                this.m_ui_container[child].parent = transform.transform;
                if (this.m_map_tile.m_type == 101)
                {
                    this.m_ui_container[child].transform.localScale = this.m_scale;
                }
            }
            // Root clickability is set only when the main asset was rebuilt. World-map types 0 and
            // 1 are not clickable.
            if (this.m_map_tile.m_type == 0 || this.m_map_tile.m_type == 1)
            {
                this.m_ui_container.root.clickable = false;
            }
            else
            {
                this.m_ui_container.root.clickable = true;
            }
        }
        else
        {
            // A reused asset is only reactivated, and only for valid tiles. The animation list and
            // handles from the earlier build stay as they were.
            if (this.m_map_tile.m_is_valid)
            {
                this.m_ui_container[transform].selfActive = true;
            }
        }
    }

    /// <summary>
    /// Only type 101 tiles show the server type panel. For types 0 and 1, and for any type other
    /// than 101, type_root is emptied. Server type 3 hides type_root without emptying it.
    /// </summary>
    private void SetType()
    {
        string text = string.Empty;
        Transform transform = this.m_ui_container["type_root"].transform;
        if (this.m_map_tile.m_type == 0 || this.m_map_tile.m_type == 1)
        {
            this.ReturnChild(transform);
            return;
        }
        if (this.m_map_tile.m_type == 101)
        {
            text = "server_type_root";
            if (this.m_map_tile.m_svr_type == 3)
            {
                this.m_ui_container["type_root"].active = false;
                return;
            }
            this.m_ui_container["type_root"].active = true;
            // If the panel is missing, it is fetched from the server-map folder, and
            // SetTypeLayerId sets its sorting layer a couple of frames later.
            if (this.m_ui_container["type_root"][text] == null)
            {
                this.ReturnChild(transform);
                this.m_map_ins_obj.m_type_asset = null;
                Transform transform2 = null;
                transform2 = this.GetSvrChild(text, true);
                if (transform2 == null)
                {
                    return;
                }
                this.m_map_ins_obj.m_type_asset = transform2.gameObject;
                this.m_ui_container[transform2].parent = transform.transform;
                base.StartCoroutine(this.SetTypeLayerId());
            }
            else
            {
                if (this.m_map_tile.m_is_valid)
                {
                    this.m_ui_container["type_root"][text].active = true;
                }
            }
            // Fills the panel whether it was just fetched or reused. A failed fetch returns before
            // reaching this call.
            this.SetServerType(this.m_ui_container["type_root"][text]);
        }
        else
        {
            this.ReturnChild(transform);
        }
    }

    /// <summary>
    /// Fills the panel in one of three layouts selected with SetTab: event servers, the super
    /// throne server, and normal servers. The align helpers clear the name label's text, so the
    /// name is written at the end, after the layout has moved the label.
    /// </summary>
    private void SetServerType(UITransform server_item)
    {
        string text = this.m_map_tile.m_name;
        server_item["svr_status_desc"].active = false;
        if (this.m_map_tile.m_is_event_server)
        {
            server_item["special_server_status"].SetTab();
            // Label 33238 is the default. A tile with an id other than -1 uses 33239 when the
            // theme status is 0, or 33240 when it is 1.
            int label_id = 33238;
            ThemeEventBrief themeEventBrief = ThemeEventModel.GetThemeEventBrief();
            if (this.m_map_tile.m_id != -1 && themeEventBrief.m_theme_status == 0)
            {
                label_id = 33239;
            }
            else
            {
                if (this.m_map_tile.m_id != -1 && themeEventBrief.m_theme_status == 1)
                {
                    label_id = 33240;
                }
            }
            this.SetSvrNameLabelAlignCenter(server_item["svr_name_lb"].transform);
            server_item["special_server_status"]["server_status_desc"].text = DocmData.GetLabel(label_id);
            server_item["special_server_status"]["here_lb"].selfActive = this.m_map_tile.m_is_current;
        }
        else
        {
            if (this.m_map_tile.m_id == Const.SUPER_THRONE_SVR_ID)
            {
                server_item["super_server_status"].SetTab();
                string king_text = string.Empty;
                // With no king, a fixed label is shown instead of a formatted name. The alliance
                // tag is included only when it is set.
                if (string.IsNullOrEmpty(this.m_map_tile.m_king))
                {
                    king_text = DocmData.GetLabel(59036);
                }
                else
                {
                    king_text = DocmData.GetEscLabel(59007, DataUtil.GetFullUserName(this.m_map_tile.m_king, this.m_map_tile.m_owner_sid, this.m_map_tile.m_alliance_short, !string.IsNullOrEmpty(this.m_map_tile.m_alliance_short)));
                }
                this.SetSvrNameLabelAlignCenter(server_item["svr_name_lb"].transform);
                server_item["super_server_status"]["king_lb"].text = king_text;
                server_item["super_server_status"]["here_lb"].selfActive = this.m_map_tile.m_is_current;
            }
            else
            {
                server_item["normal_status"].SetTab();
                string alliance_text = string.Empty;
                string king_text = string.Empty;
                // With no alliance tag, both the alliance line and the king line show their
                // caption followed by label 25.
                if (string.IsNullOrEmpty(this.m_map_tile.m_alliance_short))
                {
                    alliance_text = DocmData.GetLabel(10071) + DocmData.GetLabel(25);
                    king_text = DocmData.GetLabel(10075) + DocmData.GetLabel(25);
                }
                else
                {
                    alliance_text = DocmData.GetLabel(10071) + DocmData.GetEscLabel(22014, this.m_map_tile.m_alliance_short + "&" + this.m_map_tile.m_alliance);
                    // If the owner server differs from this server, the king line uses caption
                    // 60239. Otherwise it uses 10075, switched to 60241 when the title holder's
                    // gender_type is 2.
                    if (this.m_map_tile.m_owner_sid != this.m_map_tile.m_id)
                    {
                        king_text = DocmData.GetLabel(60239) + DocmData.GetEscLabel(22014, this.m_map_tile.m_alliance_short + "&" + this.m_map_tile.m_king);
                    }
                    else
                    {
                        int king_label_id = 10075;
                        if (ManorModel.GetTitle(1, this.m_map_tile.m_id, 0).gender_type == 2)
                        {
                            king_label_id = 60241;
                        }
                        king_text = DocmData.GetLabel(king_label_id) + DocmData.GetEscLabel(22014, this.m_map_tile.m_alliance_short + "&" + this.m_map_tile.m_king);
                    }
                }
                this.SetSvrNameLabelAlignLeft(server_item["svr_name_lb"].transform);
                server_item["normal_status"]["alliance_lb"].text = alliance_text;
                server_item["normal_status"]["king_lb"].text = king_text;
                if (ServerModel.CantMoveMoveIn(this.m_map_tile.m_id))
                {
                    server_item["normal_status"]["protect_status_lb"].text = DocmData.GetEscLabel(33242, DocmData.GetLabel(33243));
                }
                else
                {
                    server_item["normal_status"]["protect_status_lb"].text = DocmData.GetEscLabel(33242, DocmData.GetLabel(33244));
                }
                // Server age is GameTime minus the open time, read as seconds and converted to
                // ticks (1 s is 10,000,000 ticks). For example, a difference of 86400 gives a span
                // of one day.
                long num = TimerManager.GameTime() - this.m_map_tile.m_open_time;
                System.TimeSpan time_span = new System.TimeSpan(num * 1000L * 10000L);
                server_item["normal_status"]["create_time_lb"].text = this.FormatDate(time_span);
                // The population label id is 10110 plus the server status, so status 2 reads label
                // 10112.
                server_item["normal_status"]["population_lb"].text = DocmData.GetEscLabel(10073, DocmData.GetLabel((int)(this.m_map_tile.m_server_status + 10110)));
                server_item["normal_status"]["here_lb"].selfActive = this.m_map_tile.m_is_current;
            }
        }
        server_item["svr_name_lb"].text = text;
        // Refreshes the panel under position_root once all of its texts are written.
        UiUtil.UpdatePanel(server_item["position_root"].transform);
    }

    /// <summary>
    /// Left-aligned layout used for normal servers. The label is anchored at x -30 with a left
    /// pivot, and its text stays cleared until SetServerType writes the name.
    /// </summary>
    private void SetSvrNameLabelAlignLeft(Transform trans)
    {
        UILabel component = trans.GetComponent<UILabel>();
        component.text = string.Empty;
        component.transform.localPosition = new Vector3(-30f, 64f, -1000f);
        component.alignment = NGUIText.Alignment.Left;
        component.pivot = UIWidget.Pivot.Left;
    }

    /// <summary>
    /// Centered layout used for event servers and the super throne server, anchored at x 30.
    /// </summary>
    private void SetSvrNameLabelAlignCenter(Transform trans)
    {
        UILabel component = trans.GetComponent<UILabel>();
        component.text = string.Empty;
        component.transform.localPosition = new Vector3(30f, 64f, -1000f);
        component.alignment = NGUIText.Alignment.Center;
        component.pivot = UIWidget.Pivot.Center;
    }

    /// <summary>
    /// Builds a caption plus an approximate age from the whole days in the span, using 365-day
    /// years and 30-day months. When there are years, days are dropped, and zero days is shown as 1
    /// day. For example, 400 days gives 1 year 1 month (400/365 is 1, and the remaining 35/30 is
    /// 1), dropping the 5 leftover days. 45 days gives 1 month 15 days.
    /// </summary>
    private string FormatDate(System.TimeSpan span)
    {
        string text = DocmData.GetLabel(10072);
        int years = span.Days / 365;
        int months = span.Days % 365 / 30;
        int days = span.Days % 365 % 30;
        if (years == 0)
        {
            if (months == 0)
            {
                if (days == 0)
                {
                    days = 1;
                }
                text += days + " " + DocmData.GetLabel(10097);
            }
            else
            {
                text += months + " " + DocmData.GetLabel(10093);
                if (days != 0)
                {
                    text += " " + days + " " + DocmData.GetLabel(10097);
                }
            }
        }
        else
        {
            text += years + " " + DocmData.GetLabel(10092);
            if (months != 0)
            {
                text += " " + months + " " + DocmData.GetLabel(10093);
            }
        }
        return text;
    }

    /// <summary>
    /// Server type 3 is skipped. Otherwise old protection children go back to the pool. For a
    /// protected tile, a "wild_protected" prefab with the size suffix is placed at 0.85 scale on
    /// the root's layer.
    /// </summary>
    private void SetProtectFlag()
    {
        if (this.m_map_tile.m_svr_type == 3)
        {
            return;
        }
        Transform transform = this.m_ui_container["protect_root"].transform;
        this.ReturnChild(transform);
        this.m_map_ins_obj.m_protect = null;
        if (this.m_map_tile.m_is_protected)
        {
            transform.localScale = Vector3.one;
            string text = "wild_protected" + this.scale_string;
            if (this.m_ui_container[transform][text] == null)
            {
                Transform child = this.GetChild(text, true);
                if (child == null)
                {
                    Debuger.LogError("[building not exist]: wild_protected");
                    return;
                }
                this.m_map_ins_obj.m_protect = child.gameObject;
                this.m_ui_container[child].parent = transform;
                this.m_ui_container[child].layer = transform.gameObject.layer;
                this.m_ui_container[child].transform.localScale = Vector3.one * 0.85f;
            }
            // The root is activated only for protected tiles. An unprotected tile leaves the root
            // empty, with its active state unchanged.
            this.m_ui_container[transform].active = true;
        }
    }

    /// <summary>
    /// The marker shows only on the block whose tile id matches the shared selection. That block
    /// empties the previously selected root (which may be its own) and takes over the static
    /// reference. It then adds a "wild-selected" prefab sized to the block, drawn 5 sorting orders
    /// below GetDepth.
    /// </summary>
    private void SetSelectFlag()
    {
        if (this.m_map_tile.m_svr_type == 3)
        {
            return;
        }
        GameObject gameObject = this.m_ui_container["select_root"].gameObject;
        this.ReturnChild(gameObject.transform);
        if (SvrMapBlockControl.m_last_select_coord == this.m_map_tile.m_tile_id)
        {
            if (SvrMapBlockControl.m_last_select_obj != null)
            {
                this.ReturnChild(SvrMapBlockControl.m_last_select_obj.transform);
            }
            SvrMapBlockControl.m_last_select_obj = gameObject;
            if (this.m_ui_container[SvrMapBlockControl.m_last_select_obj]["wild-selected" + this.scale_string] == null)
            {
                Transform child = this.GetChild("wild-selected" + this.scale_string, true);
                if (child == null)
                {
                    Debuger.LogError("[building not exist]: wild_protected");
                    return;
                }
                this.m_ui_container[child].parent = gameObject.transform;
                this.m_ui_container[child].transform.localPosition = Vector3.zero;
                this.m_ui_container[child].layer = gameObject.layer;
                this.m_ui_container[child].transform.localScale = Vector3.one;
                this.m_ui_container[child].sortingOrder = this.GetDepth() - 5;
            }
            this.m_ui_container[gameObject].selfActive = true;
        }
    }

    /// <summary>
    /// click_root is clickable only when the tile is not server type 3, not city-heart type 2, and
    /// not type 0 or 1. In that case it is scaled by the block size; for example, size 2 gives a
    /// scale of 2 on each axis.
    /// </summary>
    private void SetClickable()
    {
        if (this.m_map_tile.m_svr_type == 3)
        {
            this.m_ui_container["click_root"].clickable = false;
            return;
        }
        if (this.m_map_tile.m_city_heart_type == 2)
        {
            this.m_ui_container["click_root"].clickable = false;
            return;
        }
        if (this.m_map_tile.m_type == 0 || this.m_map_tile.m_type == 1)
        {
            this.m_ui_container["click_root"].clickable = false;
            return;
        }
        this.m_ui_container["click_root"].transform.localScale = Vector3.one * (float)this.m_scale_value;
        this.m_ui_container["click_root"].clickable = true;
    }

    /// <summary>
    /// Sets z to y times -0.5, so row 100 sits at z -50 and rows with larger y get more negative z.
    /// It then refreshes the sorting orders.
    /// </summary>
    private void SetZAxis()
    {
        this.m_ui_container.root.transform.localPosition = new Vector3(this.m_ui_container.root.transform.localPosition.x, this.m_ui_container.root.transform.localPosition.y, (float)this.m_map_tile.m_tile_coord.m_y * -0.5f);
        this.SetDepth();
    }

    /// <summary>
    /// Waits two end-of-frame points before putting the type panel on sorting layer 2.
    /// </summary>
    private IEnumerator SetTypeLayerId()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        this.m_ui_container[this.m_map_ins_obj.m_type_asset].sortingLayerID = 2;
        yield break;
    }

    /// <summary>
    /// Sorting orders within a block, with d = GetDepth() and n the number of animation pieces. The
    /// main asset gets d, and the i-th piece gets d+i+1. Protection gets d+n+5, the alliance flag
    /// d+n+9, and the bubble d+n+100 on sorting layer 5. For y 10, a plain tile and two pieces,
    /// that gives 150, 151, 152, 157, 161 and 252.
    /// </summary>
    private void SetDepth()
    {
        if (this.m_map_ins_obj.m_main_asset != null)
        {
            this.m_ui_container[this.m_map_ins_obj.m_main_asset].sortingOrder = this.GetDepth();
        }
        int num = 0;
        while (num < this.m_map_ins_obj.m_animation_list.Count)
        {
            this.m_ui_container[this.m_map_ins_obj.m_animation_list[num]].sortingOrder = this.GetDepth() + num + 1;
            num++;
        }
        if (this.m_map_ins_obj.m_alliance_flag != null)
        {
            this.m_ui_container[this.m_map_ins_obj.m_alliance_flag].sortingOrder = this.GetDepth() + num + 9;
        }
        if (this.m_map_ins_obj.m_protect != null)
        {
            this.m_ui_container[this.m_map_ins_obj.m_protect].sortingOrder = this.GetDepth() + num + 5;
        }
        if (this.m_map_ins_obj.m_extra_bubble != null)
        {
            this.m_ui_container[this.m_map_ins_obj.m_extra_bubble].sortingOrder = this.GetDepth() + num + 100;
            this.m_ui_container[this.m_map_ins_obj.m_extra_bubble].sortingLayerID = 5;
        }
    }

    /// <summary>
    /// Sets the shared selection to the tile id of the given coordinate and raises the static flag.
    /// </summary>
    public static void SelectLocalPos(Coord coord)
    {
        SvrMapBlockControl.m_select_cur_pos = true;
        SvrMapBlockControl.m_last_select_coord = CityModel.CoordToId(coord);
    }

    /// <summary>
    /// The base order is 15 per row, so rows with larger y draw above rows with smaller y.
    /// Non-world tiles with city-heart type 1 add 15 per unit of block size. For example, type 101
    /// at y 20 with size 2 and heart type 1 gives 300 + 30 = 330.
    /// </summary>
    private int GetDepth()
    {
        int num = this.m_map_tile.m_tile_coord.m_y * 15;
        if (this.m_map_tile.m_type != 0 && this.m_map_tile.m_type != 1 && this.m_map_tile.m_city_heart_type == 1)
        {
            num += 15 * this.m_map_tile.m_block_size;
        }
        return num;
    }

    /// <summary>
    /// Hands every child back to the shared pool, always taking index 0. The loop ends only because
    /// returning a child removes it from this parent.
    /// </summary>
    private void ReturnChild(Transform parent)
    {
        while (parent.childCount > 0)
        {
            WorldMapCamera.m_gameobject_pool.Return(parent.GetChild(0), true);
        }
    }

    /// <summary>
    /// Pool-first lookup. If the pool has no entry for the name, the prefab is loaded synchronously
    /// from the server-map folder and registered, then an instance is taken from the pool. A failed
    /// load returns null, and it is logged only when force_need is true.
    /// </summary>
    private Transform GetSvrChild(string asset_name, bool force_need = true)
    {
        if (!WorldMapCamera.m_gameobject_pool.Check(asset_name))
        {
            GameObject gameObject = (GameObject)ResourceManager.Load(this.m_svr_map_asset_path + asset_name, null);
            if (gameObject == null)
            {
                if (force_need)
                {
                    Debuger.LogError("[building not exist]: " + this.m_map_tile.m_tile_id + ", " + asset_name);
                }
                return null;
            }
            WorldMapCamera.m_gameobject_pool.Add(gameObject);
        }
        Transform result = WorldMapCamera.m_gameobject_pool.Get(asset_name);
        return result;
    }

    /// <summary>
    /// The same lookup as GetSvrChild, but loading from the world-map folder.
    /// </summary>
    private Transform GetChild(string asset_name, bool force_need = true)
    {
        if (!WorldMapCamera.m_gameobject_pool.Check(asset_name))
        {
            GameObject gameObject = (GameObject)ResourceManager.Load(this.m_world_map_asset_path + asset_name, null);
            if (gameObject == null)
            {
                if (force_need)
                {
                    Debuger.LogError("[building not exist]: " + this.m_map_tile.m_tile_id + ", " + asset_name);
                }
                return null;
            }
            WorldMapCamera.m_gameobject_pool.Add(gameObject);
        }
        Transform result = WorldMapCamera.m_gameobject_pool.Get(asset_name);
        return result;
    }

    /// <summary>
    /// The same lookup, loading from the animation folder.
    /// </summary>
    private Transform GetAniChild(string asset_name, bool force_need = true)
    {
        if (!WorldMapCamera.m_gameobject_pool.Check(asset_name))
        {
            GameObject gameObject = (GameObject)ResourceManager.Load(this.m_ani_path + asset_name, null);
            if (gameObject == null)
            {
                if (force_need)
                {
                    Debuger.LogError("[building not exist]: " + this.m_map_tile.m_tile_id + ", " + asset_name);
                }
                return null;
            }
            WorldMapCamera.m_gameobject_pool.Add(gameObject);
        }
        Transform result = WorldMapCamera.m_gameobject_pool.Get(asset_name);
        return result;
    }

    /// <summary>
    /// Callback version used for bubbles. If the pool has the name, the instance is placed and
    /// passed to the callback at once. Otherwise the prefab is downloaded under trans_parent,
    /// registered in the pool, and the callback runs when the download finishes.
    /// </summary>
    private void GetSvrChild(Transform trans_parent, string asset_name, Callback<Transform> callback, bool warning = true, bool is_particle = false)
    {
        if (WorldMapCamera.m_gameobject_pool.Check(asset_name))
        {
            Transform transform = WorldMapCamera.m_gameobject_pool.Get(asset_name);
            if (callback != null)
            {
                transform.parent = trans_parent;
                transform.localPosition = Vector3.zero;
                transform.localScale = Vector3.one;
                callback(transform);
            }
        }
        else
        {
            PrefabCtrl.DownloadPrefab(trans_parent, this.m_svr_map_asset_path + asset_name, delegate(GameObject obj)
            {
                if (obj != null)
                {
                    WorldMapCamera.m_gameobject_pool.Add(obj);
                    Transform transform = WorldMapCamera.m_gameobject_pool.Get(asset_name);
                    if (is_particle)
                    {
                        // Particles are adapted only on the download path.
                        Util.AdaptParticles(transform);
                    }
                    if (callback != null)
                    {
                        transform.parent = trans_parent;
                        transform.localPosition = Vector3.zero;
                        transform.localScale = Vector3.one;
                        // Only the download path resets the sorting layer to 0 before the
                        // callback.
                        this.m_ui_container[transform].sortingLayerID = 0;
                        callback(transform);
                    }
                }
                else
                {
                    if (warning)
                    {
                        Debug.LogError("Not Exist:" + this.m_svr_map_asset_path + asset_name);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Types 0, 1 and 101 take their main prefab and pieces from the world-map and animation
    /// folders.
    /// </summary>
    private bool LoadAssetFromWorldMap()
    {
        return this.m_map_tile.m_type == 0 || this.m_map_tile.m_type == 101 || this.m_map_tile.m_type == 1;
    }

    /// <summary>
    /// Server type 3 leaves the bubble untouched. Otherwise the bubble is cleared, any running
    /// rotation is stopped by name, and the rotation restarts for type 101 tiles.
    /// </summary>
    private void SetCityBubble()
    {
        if (this.m_map_tile.m_svr_type == 3)
        {
            return;
        }
        this.ReturnChild(this.m_ui_container["bubble_root"].transform);
        this.m_map_ins_obj.m_extra_bubble = null;
        base.StopCoroutine("ChangeBubble");
        if (this.m_map_tile.m_type == 101)
        {
            base.StartCoroutine("ChangeBubble");
        }
    }

    /// <summary>
    /// Cycles through the titles this server holds in both title models, showing one icon bubble
    /// per cycle. Each bubble fades in over 1 s, stays for 9 s, fades out for 1 s, and is then
    /// returned to the pool. The loop ends when there are no titles, or only one, in which case
    /// that single bubble stays shown.
    /// </summary>
    private IEnumerator ChangeBubble()
    {
        for (;;)
        {
            List<Title> title_list = new List<Title>();
            title_list.AddRange(SuperManorModel.GetServerOwnTitle(this.m_map_tile.m_id));
            title_list.AddRange(IronThroneModel.GetServerOwnTitle(this.m_map_tile.m_id));
            if (title_list.Count == 0)
            {
                base.StopCoroutine("ChangeBubble");
                break;
            }
            // The index comes from game time: (time mod 10000) divided by 10, then mod the title
            // count. For example, time 123456 gives 3456/10 = 345, and with 3 titles that is index
            // 0.
            this.m_index = (int)(TimerManager.GameTime() % 10000L / 10L) % title_list.Count;
            string asset_name = title_list[this.m_index].m_icon_name;
            this.GetSvrChild(this.m_ui_container["bubble_root"].transform, asset_name, delegate(Transform arg1)
            {
                Transform transform2 = arg1;
                this.m_map_ins_obj.m_extra_bubble = transform2.gameObject;
                transform2.localPosition = Vector3.zero;
                this.m_ui_container[transform2]["position_root"].transform.localPosition = Vector3.zero;
                this.m_ui_container[transform2]["building"].transform.localPosition = new Vector3(-121f, -25f, 0f);
                this.SetDepth();
                SpriteRenderer[] componentsInChildren = transform2.GetComponentsInChildren<SpriteRenderer>();
                for (int i = 0; i < componentsInChildren.Length; i++)
                {
                    componentsInChildren[i].DOFade(1f, 1f);
                }
            }, true, false);
            // A single title needs no rotation, so the loop ends with its bubble left in place.
            if (title_list.Count <= 1)
            {
                base.StopCoroutine("ChangeBubble");
                break;
            }
            yield return new WaitForSeconds(9f);
            // Fades out the current bubble before it is returned to the pool. The 1 s wait below
            // matches the fade time.
            if (this.m_ui_container["bubble_root"].transform.childCount != 0)
            {
                Transform child = this.m_ui_container["bubble_root"].transform.GetChild(0);
                SpriteRenderer[] componentsInChildren2 = child.GetComponentsInChildren<SpriteRenderer>();
                for (int i = 0; i < componentsInChildren2.Length; i++)
                {
                    componentsInChildren2[i].DOFade(0f, 1f);
                }
            }
            yield return new WaitForSeconds(1f);
            this.ReturnChild(this.m_ui_container["bubble_root"].transform);
            this.m_map_ins_obj.m_extra_bubble = null;
        }
        yield break;
    }

    /// <summary>
    /// Handles to the pooled objects placed in one block, held by value. The constructor creates
    /// the animation list, so later Clear and Add calls have a list to work on.
    /// </summary>
    public struct MapInstantObj
    {
        public GameObject m_main_asset;

        public GameObject m_protect;

        public List<GameObject> m_animation_list;

        public GameObject m_alliance_flag;

        public GameObject m_fire_smoking;

        public GameObject m_type_asset;

        public GameObject m_extra_bubble;

        public MapInstantObj(bool reset)
        {
            this.m_main_asset = null;
            this.m_animation_list = new List<GameObject>();
            this.m_protect = null;
            this.m_alliance_flag = null;
            this.m_fire_smoking = null;
            this.m_type_asset = null;
            this.m_extra_bubble = null;
        }
    }
}
