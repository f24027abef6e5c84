/*
 * Fills the report window's title panels and the tax collection page from the report held in
 * m_report_detail and its parameter objects. Each Set…Title method looks up child widgets of a
 * given transform by name through m_ui_container. It picks one status tab, writes labels chosen by
 * the report's type, result or display type, and adjusts layout after the text is final.
 * SetHeroTitle also uses m_report_param_hero_dispose and the current user's id to choose between
 * captor and non-captor wording. view_collect_tax_page is the entry point for the tax page. It
 * reads a Hashtable of arguments, stores the ReportDetail into m_report_detail, sets the paging
 * buttons from the shared status field, then fills and refreshes a ranked list.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class ReportView : WindowBaseView
{
    /// <summary>
    /// Uses m_report_detail.m_desc as the title, not m_title. Only m_type 23 to 26 write hero_desc;
    /// any other type leaves the text it already held, and the layout calls at the end still run on
    /// it.
    /// </summary>
    private void SetThroneStateTitle(Transform cur_tran) {
        // Each title method in this file hides detail_icon_info_root before selecting its own tab.
        m_ui_container[cur_tran]["detail_icon_info_root"].active = false;
        m_ui_container[cur_tran]["hero_dispose_status"].SetTab();
        m_ui_container[cur_tran]["hero_dispose_status"]["report_detial_title_lb"].text = m_report_detail.m_desc;
        m_ui_container[cur_tran]["hero_dispose_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003, Util.LongValueToCommaString(m_report_detail.m_id));
        m_ui_container[cur_tran]["hero_dispose_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
        // Types 24 and 25 insert the duration from m_report_param_throne_state.m_time, formatted
        // by SecToHourTime; 23 and 26 use fixed labels with no argument.
        if (m_report_detail.m_type == 24)
            m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38423, Util.SecToHourTime(m_report_param_throne_state.m_time));
        else if (m_report_detail.m_type == 23)
            m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetLabel(38421);
        else if (m_report_detail.m_type == 25)
            m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38425, Util.SecToHourTime(m_report_param_throne_state.m_time));
        else if (m_report_detail.m_type == 26)
            m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetLabel(38427);

        // Layout runs only after hero_desc has its final text. The bg background is sized from the
        // description with 40 passed, then bg and hero_desc are each placed relative to bg_top.
        // Moving this above the text assignment would size against stale text.
        UiUtil.SetBackgroundHeight(m_ui_container[cur_tran]["hero_desc"].transform, m_ui_container[cur_tran]["bg"].transform, 40);
        UiUtil.SetWidgetUpDown(m_ui_container[cur_tran]["bg_top"].transform, m_ui_container[cur_tran]["bg"].transform, 4);
        UiUtil.SetWidgetUpDown(m_ui_container[cur_tran]["bg_top"].transform, m_ui_container[cur_tran]["hero_desc"].transform, 24);
    }

    /// <summary>
    /// Chooses the tab by m_result. Zero shows common_pos_status with the source server id; any
    /// other value shows report_invaild_status with the target server id and an extra coordinate
    /// line.
    /// </summary>
    private void SetCampTitle(Transform cur_tran) {
        m_ui_container[cur_tran]["detail_icon_info_root"].active = false;
        if (m_report_detail.m_result == 0) {
            m_ui_container[cur_tran]["common_pos_status"].SetTab();
            m_ui_container[cur_tran]["common_pos_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
            m_ui_container[cur_tran]["common_pos_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
            m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetLabel(38395);
            // Label 86 receives a single argument built as server&x&y; for example, server 7 at
            // (120, 45) gives "7&120&45".
            m_ui_container[cur_tran]["common_pos_status"]["common_pos"].text = DocmData.GetEscLabel(86, string.Concat(m_report_detail.m_source_sever_id, "&", m_report_detail.m_target_coord.m_x, "&", m_report_detail.m_target_coord.m_y));
            m_ui_container[cur_tran]["common_pos_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003, Util.LongValueToCommaString(m_report_detail.m_id));
        } else {
            m_ui_container[cur_tran]["report_invaild_status"].SetTab();
            // Only the failure branch swaps the background illustration; the success branch leaves
            // the icon as it was.
            m_ui_container[cur_tran]["detail_report_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 18);
            m_ui_container[cur_tran]["report_invaild_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
            m_ui_container[cur_tran]["report_invaild_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
            m_ui_container[cur_tran]["report_invaild_status"]["describe_desc1"].text = DocmData.GetLabel(38394);
            m_ui_container[cur_tran]["report_invaild_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003, Util.LongValueToCommaString(m_report_detail.m_id));
            m_ui_container[cur_tran]["report_invaild_status"]["report_invaild_pos"].text = DocmData.GetEscLabel(86, string.Concat(m_report_detail.m_target_server_id, "&", m_report_detail.m_target_coord.m_x, "&", m_report_detail.m_target_coord.m_y));
            // describe_desc2 gets the coordinates alone, joined as x&y without a server id.
            m_ui_container[cur_tran]["report_invaild_status"]["describe_desc2"].text = DocmData.GetEscLabel(38398, string.Concat(m_report_detail.m_target_coord.m_x, "&", m_report_detail.m_target_coord.m_y));
        }
    }

    /// <summary>
    /// Branches on m_result as 0, 11, or anything else. In the 0 case, m_is_active selects which
    /// side's name and position appear; in the 11 case the target side is always used.
    /// </summary>
    private void SetReinforceTitle(Transform cur_tran) {
        m_ui_container[cur_tran]["detail_icon_info_root"].active = false;
        if (m_report_detail.m_result == 0) {
            m_ui_container[cur_tran]["common_pos_status"].SetTab();
            m_ui_container[cur_tran]["common_pos_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
            m_ui_container[cur_tran]["common_pos_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
            m_ui_container[cur_tran]["common_pos_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003, Util.LongValueToCommaString(m_report_detail.m_id));
            if (!m_is_active) {
                // Equals is called directly on the alliance names, so m_target_alliance_name and
                // m_source_alliance_name must not be null here. The flag passed to GetFullUserName
                // is true only for a non-empty name.
                m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38093, DataUtil.GetFullUserName(m_report_detail.m_target_user_name, m_report_detail.m_target_kindom_id, m_report_detail.m_target_alliance_name, !m_report_detail.m_target_alliance_name.Equals(string.Empty)));
                m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38093, DataUtil.GetFullUserName(m_report_detail.m_source_user_name, m_report_detail.m_source_kindom_id, m_report_detail.m_source_alliance_name, !m_report_detail.m_source_alliance_name.Equals(string.Empty)));
                m_ui_container[cur_tran]["common_pos_status"]["common_pos"].text = DocmData.GetEscLabel(86, string.Concat(m_report_detail.m_source_sever_id, "&", m_report_detail.m_source_coord.m_x, "&", m_report_detail.m_source_coord.m_y));
            } else {
                m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38091, DataUtil.GetFullUserName(m_report_detail.m_target_user_name, m_report_detail.m_target_kindom_id, m_report_detail.m_target_alliance_name, !m_report_detail.m_target_alliance_name.Equals(string.Empty)));
                m_ui_container[cur_tran]["common_pos_status"]["common_pos"].text = DocmData.GetEscLabel(86, string.Concat(m_report_detail.m_target_server_id, "&", m_report_detail.m_target_coord.m_x, "&", m_report_detail.m_target_coord.m_y));
            }
        } else if (m_report_detail.m_result == 11) {
            m_ui_container[cur_tran]["common_pos_status"].SetTab();
            m_ui_container[cur_tran]["common_pos_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
            m_ui_container[cur_tran]["common_pos_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
            m_ui_container[cur_tran]["common_pos_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003, Util.LongValueToCommaString(m_report_detail.m_id));
            m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38091, DataUtil.GetFullUserName(m_report_detail.m_target_user_name, m_report_detail.m_target_kindom_id, m_report_detail.m_target_alliance_name, !m_report_detail.m_target_alliance_name.Equals(string.Empty)));
            // Only the result-11 case calls SetDemissedReinforceStatus with this transform; apart
            // from that call, the branch writes the same labels as the active result-0 path.
            SetDemissedReinforceStatus(cur_tran);
            m_ui_container[cur_tran]["common_pos_status"]["common_pos"].text = DocmData.GetEscLabel(86, string.Concat(m_report_detail.m_target_server_id, "&", m_report_detail.m_target_coord.m_x, "&", m_report_detail.m_target_coord.m_y));
        } else {
            // Any result other than 0 or 11 takes this branch. describe_desc2 gets whatever
            // GetReportResultInfo returns for that result code.
            m_ui_container[cur_tran]["report_invaild_status"].SetTab();
            m_ui_container[cur_tran]["report_invaild_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
            m_ui_container[cur_tran]["report_invaild_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
            m_ui_container[cur_tran]["report_invaild_status"]["describe_desc1"].text = DocmData.GetEscLabel(38132, m_report_detail.m_target_user_name);
            m_ui_container[cur_tran]["report_invaild_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003, Util.LongValueToCommaString(m_report_detail.m_id));
            m_ui_container[cur_tran]["report_invaild_status"]["report_invaild_pos"].text = DocmData.GetEscLabel(86, string.Concat(m_report_detail.m_target_server_id, "&", m_report_detail.m_target_coord.m_x, "&", m_report_detail.m_target_coord.m_y));
            m_ui_container[cur_tran]["report_invaild_status"]["describe_desc2"].text = GetReportResultInfo(m_report_detail.m_result);
            // Only this branch resizes. bg is fitted to describe_desc2 with 50 passed, then
            // bottom_info_root is placed against top_info_root with an offset of 0.
            UiUtil.SetBackgroundHeight(m_ui_container[cur_tran]["report_invaild_status"]["describe_desc2"].transform, m_ui_container[cur_tran]["report_invaild_status"]["bg"].transform, 50);
            UiUtil.SetWidgetUpDown(m_ui_container[cur_tran]["top_info_root"].transform, m_ui_container[cur_tran]["bottom_info_root"].transform, 0);
        }
    }

    /// <summary>
    /// Neither branch writes the title, date or report id labels; only the description and position
    /// texts change.
    /// </summary>
    private void SetTransportTitle(Transform cur_tran) {
        m_ui_container[cur_tran]["detail_icon_info_root"].active = false;
        if (m_report_detail.m_result == 0) {
            m_ui_container[cur_tran]["common_pos_status"].SetTab();
            if (!m_is_active) {
                m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38100, DataUtil.GetFullUserName(m_report_detail.m_source_user_name, m_report_detail.m_source_kindom_id, m_report_detail.m_source_alliance_name, !m_report_detail.m_source_alliance_name.Equals(string.Empty)));
                m_ui_container[cur_tran]["common_pos_status"]["common_pos"].text = DocmData.GetEscLabel(86, string.Concat(m_report_detail.m_source_sever_id, "&", m_report_detail.m_source_coord.m_x, "&", m_report_detail.m_source_coord.m_y));
            } else {
                m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38098, DataUtil.GetFullUserName(m_report_detail.m_target_user_name, m_report_detail.m_target_kindom_id, m_report_detail.m_target_alliance_name, !m_report_detail.m_target_alliance_name.Equals(string.Empty)));
                m_ui_container[cur_tran]["common_pos_status"]["common_pos"].text = DocmData.GetEscLabel(86, string.Concat(m_report_detail.m_target_server_id, "&", m_report_detail.m_target_coord.m_x, "&", m_report_detail.m_target_coord.m_y));
            }
            // Checked after the m_is_active branch, so for target wild types 20 and 22 the fixed
            // label 38367 replaces the name line just written; common_pos keeps its value.
            if (m_report_detail.m_target_wild_type == 20 || m_report_detail.m_target_wild_type == 22) {
                m_ui_container[cur_tran]["common_pos_status"]["describe_desc1"].text = DocmData.GetLabel(38367);
            }
        } else {
            m_ui_container[cur_tran]["report_invaild_status"].SetTab();
            // The failure branch always shows the target user's name and position, whatever
            // m_is_active is.
            m_ui_container[cur_tran]["report_invaild_status"]["describe_desc1"].text = DocmData.GetEscLabel(38133, m_report_detail.m_target_user_name);
            m_ui_container[cur_tran]["report_invaild_status"]["report_invaild_pos"].text = DocmData.GetEscLabel(86, string.Concat(m_report_detail.m_target_server_id, "&", m_report_detail.m_target_coord.m_x, "&", m_report_detail.m_target_coord.m_y));
            m_ui_container[cur_tran]["report_invaild_status"]["describe_desc2"].text = GetReportResultInfo(m_report_detail.m_result);
        }
    }

    /// <summary>
    /// Builds hero_desc from m_report_param_hero_dispose. The switch on m_result picks the wording.
    /// The display-type check after it can write hero_desc again, so DRAGON_KILLED and
    /// DRAGON_SUICIDE text replaces any case text. Results other than 14, 15 and 16 leave hero_desc
    /// untouched by the switch.
    /// </summary>
    private void SetHeroTitle(Transform cur_tran) {
        m_ui_container[cur_tran]["detail_icon_info_root"].active = false;
        m_ui_container[cur_tran]["hero_dispose_status"].SetTab();
        m_ui_container[cur_tran]["hero_dispose_status"]["report_detial_title_lb"].text = m_report_detail.m_title;
        m_ui_container[cur_tran]["hero_dispose_status"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003, Util.LongValueToCommaString(m_report_detail.m_id));
        m_ui_container[cur_tran]["hero_dispose_status"]["detail_date_desc"].text = Util.SecToYMDHMS(m_report_detail.m_time);
        // m_captor supplies the name non-captors see. This value and the three below are read once
        // and shared by every case.
        ReportParamPlayerDragon dragon_param = m_report_param_hero_dispose.m_captor;
        string str = string.Empty;
        long question_price = m_report_param_hero_dispose.m_total_ransom;
        // The current user's own ransom, or 0 when their id is not a key of m_dragon_hash. Because
        // of that default, every "ransom_price > 0" test below also implies the user is in the
        // hash.
        long ransom_price = m_report_param_hero_dispose.m_dragon_hash.ContainsKey(UserData.GetUserId()) ? m_report_param_hero_dispose.m_dragon_hash[UserData.GetUserId()].m_dragon_ransom : 0;
        // Treated as a rate out of 10000 in the net-price formula used in cases 15 and 16.
        long ransom_tax_rate = m_report_param_hero_dispose.m_ransom_tax_rate;

        switch (m_report_detail.m_result) {
            case 14:
                // The captor gets one 38245 line per entry in m_dragon_hash; an empty hash yields
                // an empty description.
                if (m_report_param_hero_dispose.m_is_captor) {
                    str = string.Empty;
                    var cur_idx = 0;
                    foreach (int key in m_report_param_hero_dispose.m_dragon_hash.Keys) {
                        ReportParamCaptorDragon dragon = m_report_param_hero_dispose.m_dragon_hash[key];
                        str += DocmData.GetEscLabel(38245, DataUtil.GetFullUserName(dragon.m_name, dragon.m_ksid, dragon.m_alnick, !string.IsNullOrEmpty(dragon.m_alnick)));
                        // A newline follows every entry except the last. With three dragons,
                        // indices 0 and 1 append "\n" and index 2 does not, so no trailing blank
                        // line appears.
                        if (cur_idx < m_report_param_hero_dispose.m_dragon_hash.Keys.Count - 1)
                            str += "\n";
                        cur_idx++;
                    }
                    m_ui_container[cur_tran]["hero_desc"].text = str;
                } else {
                    var dragon_name = DataUtil.GetFullUserName(dragon_param.m_name, dragon_param.m_ksid, dragon_param.m_alnick, !string.IsNullOrEmpty(dragon_param.m_alnick));
                    // Non-captors with a ransom get the captor's name and their untaxed ransom via
                    // 38517; without one, 38246 with the name alone.
                    if (ransom_price > 0)
                        m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38517, dragon_name + "&" + Util.LongValueToCommaString(ransom_price));
                    else
                        m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38246, dragon_name);
                }
                break;
            // Four outcomes in order: the captor, any viewer while status is 0, a viewer who is in
            // m_dragon_hash, and everyone else. status is the shared field that
            // view_collect_tax_page can set from its arguments.
            case 16:
                if (m_report_param_hero_dispose.m_is_captor) {
                    str = string.Empty;
                    string all_dragon_name = string.Empty;
                    var cur_idx = 0;
                    foreach (int key in m_report_param_hero_dispose.m_dragon_hash.Keys) {
                        ReportParamCaptorDragon dragon = m_report_param_hero_dispose.m_dragon_hash[key];
                        var dragon_name = DataUtil.GetFullUserName(dragon.m_name, dragon.m_ksid, dragon.m_alnick, !string.IsNullOrEmpty(dragon.m_alnick));
                        // With a total ransom (question_price > 0), names are collected into one
                        // comma-separated list for a single 38513 line. Otherwise each dragon gets
                        // its own 38243 line in str. Separators go into both strings, but only one
                        // of the two is displayed.
                        if (question_price > 0)
                            all_dragon_name += dragon_name;
                        else
                            str += DocmData.GetEscLabel(38243, dragon_name);
                        if (cur_idx < m_report_param_hero_dispose.m_dragon_hash.Keys.Count - 1) {
                            str += "\n";
                            all_dragon_name += ",";
                        }

                        cur_idx++;
                    }
                    // For example, dragons A and B with a total ransom of 1500 pass "A,B&"
                    // followed by 1500 as formatted by LongValueToCommaString.
                    if (question_price > 0)
                        m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38513, all_dragon_name + "&" + Util.LongValueToCommaString(question_price));
                    else
                        m_ui_container[cur_tran]["hero_desc"].text = str;
                } else if (status == 0) {
                    var dragon_name = DataUtil.GetFullUserName(dragon_param.m_name, dragon_param.m_ksid, dragon_param.m_alnick, !string.IsNullOrEmpty(dragon_param.m_alnick));
                    if (ransom_price > 0) {
                        // The net ransom after tax. ransom_tax_rate is divided by the float
                        // 10000f, so the rate does not truncate to zero as long division would.
                        // Ransom 10000 at rate 500 gives 10000 * (1 - 0.05) = 9500, and the long
                        // cast drops any fraction.
                        long price = (long)(ransom_price * (1 - ransom_tax_rate / 10000f));
                        m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38515, dragon_name + "&" + Util.LongValueToCommaString(price));
                    } else
                        m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38244, dragon_name);
                } else if (m_report_param_hero_dispose.m_dragon_hash.ContainsKey(UserData.GetUserId())) {
                    var dragon_name = DataUtil.GetFullUserName(dragon_param.m_name, dragon_param.m_ksid, dragon_param.m_alnick, !string.IsNullOrEmpty(dragon_param.m_alnick));
                    if (ransom_price > 0) {
                        long price = (long)(ransom_price * (1 - ransom_tax_rate / 10000f));
                        m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38515, dragon_name + "&" + Util.LongValueToCommaString(price));
                    } else
                        m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38244, dragon_name);
                } else {
                    // Everyone else gets the same collection as the captor branch, but with labels
                    // 38482 and 38518, ", " as the name separator, and a replaced title.
                    str = string.Empty;
                    var all_dragon_name = string.Empty;
                    var cur_idx = 0;
                    foreach (int key in m_report_param_hero_dispose.m_dragon_hash.Keys) {
                        ReportParamCaptorDragon dragon = m_report_param_hero_dispose.m_dragon_hash[key];
                        var dragon_name = DataUtil.GetFullUserName(dragon.m_name, dragon.m_ksid, dragon.m_alnick, !string.IsNullOrEmpty(dragon.m_alnick));
                        if (question_price > 0)
                            all_dragon_name += dragon_name;
                        else
                            str += DocmData.GetEscLabel(38482, dragon_name);
                        if (cur_idx < m_report_param_hero_dispose.m_dragon_hash.Keys.Count - 1) {
                            str += "\n";
                            all_dragon_name += ", ";
                        }

                        cur_idx++;
                    }
                    if (question_price > 0)
                        m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38518, all_dragon_name + "&" + Util.LongValueToCommaString(question_price));
                    else
                        m_ui_container[cur_tran]["hero_desc"].text = str;
                    // Only this branch overrides the report title set at the top of the method.
                    m_ui_container[cur_tran]["hero_dispose_status"]["report_detial_title_lb"].text = DocmData.GetLabel(38481);
                }
                break;
            case 15:
                // m_rescue names the rescuing player. In this case it takes the place of m_captor
                // in the text.
                ReportParamPlayerDragon rescueInfo = m_report_param_hero_dispose.m_rescue;
                if (m_report_param_hero_dispose.m_is_captor) {
                    string teleporterName = DataUtil.GetFullUserName(rescueInfo.m_name, rescueInfo.m_ksid, rescueInfo.m_alnick, !string.IsNullOrEmpty(rescueInfo.m_alnick));
                    var size = m_report_param_hero_dispose.m_dragon_hash.Count;
                    // The captor sees the rescuer's name and the number of entries in
                    // m_dragon_hash, passed as name&count.
                    m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38526, teleporterName + "&" + size);
                } else if (rescueInfo.m_uid == UserData.GetUserId()) {
                    var size = m_report_param_hero_dispose.m_dragon_hash.Count;
                    // m_uid is cast to int to match the hash's int keys.
                    if (m_report_param_hero_dispose.m_dragon_hash.ContainsKey((int)rescueInfo.m_uid) && size == 1) {
                        if (ransom_price > 0)
                            m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38524, Util.LongValueToCommaString(ransom_price));
                        else
                            m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetLabel(38271);
                    } else {
                        if (question_price > 0)
                            m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38521, size + "&" + Util.LongValueToCommaString(question_price));
                        else
                            m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38527, size.ToString());
                    }
                } else {
                    // Any other viewer sees the rescuer's name. When the viewer has a ransom, the
                    // taxed net amount is shown, computed as in case 16.
                    string teleporterName = DataUtil.GetFullUserName(rescueInfo.m_name, rescueInfo.m_ksid, rescueInfo.m_alnick, !string.IsNullOrEmpty(rescueInfo.m_alnick));
                    if (ransom_price > 0) {
                        long price = (long)(ransom_price * (1 - ransom_tax_rate / 10000f));
                        m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38525, teleporterName + "&" + Util.LongValueToCommaString(price));
                    } else
                        m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38248, teleporterName);
                }
                break;
        }

        // Runs after the switch and overwrites hero_desc for these two display types, whatever
        // m_result was.
        if (m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.DRAGON_KILLED) {
            if (m_report_param_hero_dispose.m_is_captor) {
                str = string.Empty;
                var cur_idx = 0;
                foreach (int key in m_report_param_hero_dispose.m_dragon_hash.Keys) {
                    ReportParamCaptorDragon dragon = m_report_param_hero_dispose.m_dragon_hash[key];
                    var dragon_name = DataUtil.GetFullUserName(dragon.m_name, dragon.m_ksid, dragon.m_alnick, !string.IsNullOrEmpty(dragon.m_alnick));
                    str += DocmData.GetEscLabel(38251, dragon_name);
                    if (cur_idx < m_report_param_hero_dispose.m_dragon_hash.Keys.Count - 1)
                        str += "\n";
                    cur_idx++;
                }
                m_ui_container[cur_tran]["hero_desc"].text = str;
            } else {
                // Non-captors see the captor's name from m_captor, with their own untaxed
                // ransom_price when it is above zero.
                var dragon_name = DataUtil.GetFullUserName(dragon_param.m_name, dragon_param.m_ksid, dragon_param.m_alnick, !string.IsNullOrEmpty(dragon_param.m_alnick));
                if (ransom_price > 0)
                    m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38522, dragon_name + "&" + Util.LongValueToCommaString(ransom_price));
                else
                    m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38252, dragon_name);
            }
        } else if (m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.DRAGON_SUICIDE) {
            // The captor gets a fixed label with no names; others get their untaxed ransom when
            // they have one.
            if (m_report_param_hero_dispose.m_is_captor) {
                m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetLabel(38487);
            } else {
                if (ransom_price > 0)
                    m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetEscLabel(38523, Util.LongValueToCommaString(ransom_price));
                else
                    m_ui_container[cur_tran]["hero_desc"].text = DocmData.GetLabel(38490);
            }
        }

        // Fits the hero_dispose_status background to the final hero_desc text with 60 passed, then
        // places bg against bg_top at -4. This must stay after every branch above, so the sizing
        // uses the text that is actually shown.
        UiUtil.SetBackgroundHeight(m_ui_container[cur_tran]["hero_desc"].transform, m_ui_container[cur_tran]["hero_dispose_status"]["bg"].transform, 60);
        UiUtil.SetWidgetUpDown(m_ui_container[cur_tran]["hero_dispose_status"]["bg_top"].transform, m_ui_container[cur_tran]["hero_dispose_status"]["bg"].transform, -4);
    }

    /// <summary>
    /// Keeps exactly one of last_page_btn and no_last_page_btn active under the named page's
    /// page_status.
    /// </summary>
    private void SetLastPageBtn(string page_name, bool show_last) {
        if (show_last) {
            m_ui_container[page_name]["page_status"]["last_page_btn"].active = true;
            m_ui_container[page_name]["page_status"]["no_last_page_btn"].active = false;
        } else {
            m_ui_container[page_name]["page_status"]["last_page_btn"].active = false;
            m_ui_container[page_name]["page_status"]["no_last_page_btn"].active = true;
        }
    }

    /// <summary>
    /// Same pairing rule as SetLastPageBtn, for the next-page buttons.
    /// </summary>
    private void SetNextPageBtn(string page_name, bool show_next) {
        if (show_next) {
            m_ui_container[page_name]["page_status"]["next_page_btn"].active = true;
            m_ui_container[page_name]["page_status"]["no_next_page_btn"].active = false;
        } else {
            m_ui_container[page_name]["page_status"]["next_page_btn"].active = false;
            m_ui_container[page_name]["page_status"]["no_next_page_btn"].active = true;
        }
    }

    /// <summary>
    /// Expects at least five entries in fixed order: gold, food, wood, rock, then roal at index 4.
    /// A shorter list throws ArgumentOutOfRangeException from the List indexer. An amount of
    /// exactly 0 shows "-" instead of a number.
    /// </summary>
    public void SetResourceList(Transform root, List<long> resource_list) {
        m_ui_container[root]["gold_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 0);
        m_ui_container[root]["food_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 1);
        m_ui_container[root]["wood_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 2);
        m_ui_container[root]["rock_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 3);
        m_ui_container[root]["roal_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 4);
        m_ui_container[root]["gold_lb"].text = (resource_list[0] == 0) ? "-" : Util.LongValueToString(resource_list[0], 1);
        m_ui_container[root]["food_lb"].text = (resource_list[1] == 0) ? "-" : Util.LongValueToString(resource_list[1], 1);
        m_ui_container[root]["wood_lb"].text = (resource_list[2] == 0) ? "-" : Util.LongValueToString(resource_list[2], 1);
        m_ui_container[root]["rock_lb"].text = (resource_list[3] == 0) ? "-" : Util.LongValueToString(resource_list[3], 1);
        m_ui_container[root]["roal_lb"].text = (resource_list[4] == 0) ? "-" : Util.LongValueToString(resource_list[4], 1);
    }

    /// <summary>
    /// Same widgets and rules as the long overload, but reads m_own from each of the first five
    /// Resource entries.
    /// </summary>
    public void SetResourceList(Transform root, List<Resource> resource_list) {
        m_ui_container[root]["gold_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 0);
        m_ui_container[root]["food_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 1);
        m_ui_container[root]["wood_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 2);
        m_ui_container[root]["rock_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 3);
        m_ui_container[root]["roal_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 4);
        m_ui_container[root]["gold_lb"].text = (resource_list[0].m_own == 0) ? "-" : Util.LongValueToString(resource_list[0].m_own, 1);
        m_ui_container[root]["food_lb"].text = (resource_list[1].m_own == 0) ? "-" : Util.LongValueToString(resource_list[1].m_own, 1);
        m_ui_container[root]["wood_lb"].text = (resource_list[2].m_own == 0) ? "-" : Util.LongValueToString(resource_list[2].m_own, 1);
        m_ui_container[root]["rock_lb"].text = (resource_list[3].m_own == 0) ? "-" : Util.LongValueToString(resource_list[3].m_own, 1);
        m_ui_container[root]["roal_lb"].text = (resource_list[4].m_own == 0) ? "-" : Util.LongValueToString(resource_list[4].m_own, 1);
    }

    /// <summary>
    /// Reads from map an optional "chat" and "status", plus required "idx", "cache_report_list" and
    /// "ReportDetail". A missing required key makes its cast fail, because the Hashtable indexer
    /// returns null for absent keys.
    /// </summary>
    public void view_collect_tax_page(System.Collections.Hashtable map) {
        m_page_tab.SetTab(m_ui_container["collect_tax_page"].transform);
        // Only the presence of "chat" matters, not its value. With it the gem_title_root tab is
        // selected; without it, the paging header.
        if (map.ContainsKey("chat")) {
            m_ui_container["collect_tax_page"]["gem_title_root"].SetTab();
        } else {
            m_ui_container["collect_tax_page"]["page_status"].SetTab();
        }
        // When "status" is absent, the field keeps its earlier value. That value then drives the
        // footer and paging below, and SetHeroTitle's case 16.
        if (map.Contains("status")) {
            status = (int)map["status"];
        }

        int idx = (int)map["idx"];
        List<ReportBrief> list = (List<ReportBrief>)map["cache_report_list"];
        string page_name = "collect_tax_page";

        // With status 0, the delete/share footer is shown and the previous/next buttons follow
        // idx's position in the cached list. Any other status hides the footer and leaves the
        // paging buttons as they were.
        if (status == 0) {
            m_ui_container[page_name]["footer"]["report_delete_share_tab"].active = true;
            if (IsLastPageBtnShouldShow(idx, list))
                SetLastPageBtn(page_name, true);
            else
                SetLastPageBtn(page_name, false);

            if (IsNextPageBtnShouldShow(idx, list))
                SetNextPageBtn(page_name, true);
            else
                SetNextPageBtn(page_name, false);
        } else
            m_ui_container[page_name]["footer"]["report_delete_share_tab"].active = false;

        m_ui_container[page_name]["mail_page_title"].text = DocmData.GetLabel(38347);
        m_ui_container[page_name]["detail_report_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 24);
        // Replaces the shared m_report_detail that the title methods above read. Its m_param must
        // be a ReportParamTax, or the cast below throws InvalidCastException.
        m_report_detail = (ReportDetail)map["ReportDetail"];
        ReportParamTax contents = (ReportParamTax)m_report_detail.m_param;

        m_ui_container[page_name]["tltle_lb"].text = DocmData.GetEscLabel(38003, Util.LongValueToCommaString(m_report_detail.m_id));
        m_ui_container[page_name]["time_desc"].text = Util.GetMonthDayTime(m_report_detail.m_time);
        // Only index 0 of m_resource_list is used here, both in the summary sentence and in the
        // gold label.
        m_ui_container[page_name]["collect_tax_desc"].text = DocmData.GetEscLabel(38351, Util.LongValueToString(contents.m_resource_list[0], 1));
        m_ui_container[page_name]["gold_lb"].text = Util.LongValueToString(contents.m_resource_list[0], 1);
        m_ui_container[page_name]["gold_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 0);
        List<Transform> retobj_list = new List<Transform>();
        // Requests one row per rank entry into retobj_list. The loop indexes retobj_list up to the
        // same count, so it relies on that many rows coming back.
        m_collect_tax_obj.Instantiate(contents.m_tax_rank_list.Count, ref retobj_list, true);
        for (int i = 0; i < contents.m_tax_rank_list.Count; i++) {
            TaxRank data = contents.m_tax_rank_list[i];
            // Ranks are 1-based in list order, so the first entry shows "1". The player text is
            // "(nick)name", so an empty nick still shows "()".
            m_ui_container[retobj_list[i]]["rank_desc"].text = (i + 1).ToString();
            m_ui_container[retobj_list[i]]["player_desc"].text = "(" + data.m_al_nick + ")" + data.m_uname;
            m_ui_container[retobj_list[i]]["resource_desc"].text = Util.LongValueToString(data.m_gold_num, 1);
        }
        // Layout is applied after all rows are filled, and the scroll view is refreshed last so it
        // works on the final content.
        UiUtil.SetWidgetUpDown(m_ui_container["collect_tax_page"]["report_status_scroll_view"]["have_report_status"]["info_root"].transform, m_ui_container["collect_tax_page"]["report_status_scroll_view"]["have_report_status"]["tax_list_root"].transform, 5);
        m_collect_tax_scroll_view.UpdateView(true, false, true);
    }
}
