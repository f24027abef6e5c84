using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public enum ARROW_DIRECTION
{
    DEFAULT,
    RIGHT = DEFAULT,
    DOWN,
    LEFT,
    UP,
}

public class HudModule : TimerHandler
{
    /////////////////////////////////////////////////////////////////static/////////////////////////////////////////////////////////////////
    public static void showFactionBanner(int al_flag_id, RawImage icon)
    {
        if(icon != null)
        {
            FlagData flagData = DataLookupsCache.Instance.SearchDataByID<FlagData>(al_flag_id);
            if(flagData != null)
            {
                icon.SafeSetImage(flagData.m_icon_name);
            }
        }
    }

    public static void showFactionIcon(int al_flag_id, Image icon)
    {
        if (icon != null)
        {
            FlagData flagData = DataLookupsCache.Instance.SearchDataByID<FlagData>(al_flag_id);
            if (flagData != null)
            {
                icon.SafeSetImage(flagData.m_small_icon_name);
            }
        }
    }

    public static void showAllianceFlagIconByAssetName(RawImage rawImage, string flagAssetName)
    {
        if (rawImage == null || string.IsNullOrEmpty(flagAssetName))
            return;

        rawImage.SafeSetImage(flagAssetName);
    }

    public static void showAllianceFlagIconByAssetName(Image imageUI, string flagAssetName)
    {
        if (imageUI == null || string.IsNullOrEmpty(flagAssetName))
            return;

        imageUI.SafeSetImage(flagAssetName);
    }

    public static void showHeroIconByAssetName(RawImage rawImage, string hero_small_icon_name)
    {
        if (rawImage == null || string.IsNullOrEmpty(hero_small_icon_name))
            return;

        rawImage.SafeSetImage(hero_small_icon_name);        
    }

    public static void showHeroIconByAssetName(Image imageUI, string hero_small_icon_name)
    {
        if (imageUI == null || string.IsNullOrEmpty(hero_small_icon_name))
            return;

        imageUI.SafeSetImage(hero_small_icon_name);
    }

    public static void showKnightIconByAssetName(RawImage rawImage, string knight_small_icon_name)
    {
        if (rawImage == null || string.IsNullOrEmpty(knight_small_icon_name))
            return;

        rawImage.SafeSetImage(knight_small_icon_name);
    }

    public static void showKnightIconByAssetName(Image UIImage, string knight_small_icon_name)
    {
        if (UIImage == null || string.IsNullOrEmpty(knight_small_icon_name))
            return;

        UIImage.SafeSetImage(knight_small_icon_name);
    }

    public static void showDragonIconByAssetName(RawImage rawImage, string dragon_small_icon_name)
    {
        if (rawImage == null || string.IsNullOrEmpty(dragon_small_icon_name))
            return;

        rawImage.SafeSetImage(dragon_small_icon_name);
    }

    public static void showDragonIconByAssetName(Image UIImage, string dragon_small_icon_name)
    {
        if (UIImage == null || string.IsNullOrEmpty(dragon_small_icon_name))
            return;

        UIImage.SafeSetImage(dragon_small_icon_name);
    }    

    public static void showPlayerIcon(int icon_id, RawImage icon)
    {
        if (icon != null)
        {
            PlayerHeadIconData playerHead = DataLookupsCache.Instance.SearchDataByID<PlayerHeadIconData>(icon_id);
            if (playerHead != null)
            {
                icon.SafeSetImage(playerHead.m_icon_name);
            }
        }
    }

    public static void showHeroIcon(int icon_id, RawImage icon)
    {
        if (icon != null)
        {
            HeroIconData heroHead = DataLookupsCache.Instance.SearchDataByID<HeroIconData>(icon_id);
            if (heroHead != null)
            {
                icon.SafeSetImage(heroHead.m_small_icon_name);
            }
        }
    }

    public static void showKnightIcon(int icon_id, RawImage icon)
    {
        if (icon != null)
        {
            KnightData knightHead = DataLookupsCache.Instance.SearchDataByID<KnightData>(icon_id);
            if (knightHead != null && knightHead.m_model_ids.Count > 0)
            {
            }
        }
    }

    public static void showDragonModel(int dragon_skin_id, RawImage icon, bool useBigIcon)
    {
        if (icon != null)
        {
            DragonSkinData data = DataLookupsCache.Instance.SearchDataByID<DragonSkinData>(dragon_skin_id);
            if (data != null)
            {
                useBigIcon = false;

                if(useBigIcon == true)
                {
                    icon.SafeSetImage(data.m_headicon_big);
                }
                else
                {
                    icon.SafeSetImage(data.m_headicon);
                }                
            }
        }
    }

    public static void showHeroMedal(int icon_id, RawImage icon)
    {
        if (icon != null)
        {
            HeroMedalData heroMedal = DataLookupsCache.Instance.SearchDataByID<HeroMedalData>(icon_id);
            if (heroMedal != null)
            {
                icon.SafeSetImage(heroMedal.m_icon_name);
            }
        }
    }

    public static void showHeroMedalForObject(int icon_id, RawImage icon)
    {
        if (icon != null)
        {
            HeroMedalData heroMedal = DataLookupsCache.Instance.SearchDataByID<HeroMedalData>(icon_id);
            if (heroMedal != null)
            {
                icon.SafeSetImageForObject(heroMedal.m_icon_name);
            }
        }
    }

    public static string getHeroName(int heroDataID)
    {
        HeroData heroData = DataLookupsCache.Instance.SearchDataByID<HeroData>(heroDataID);
        if (heroData == null)
            return CString.Format(Datas.getArString("Common.HeroID"), heroDataID);

        return heroData.m_name;
    }

    public static string getCrystalName(int id)
    {
        UsableItemData data = DataLookupsCache.Instance.SearchDataByID<UsableItemData>(id);

        if (data == null)
        {
            return CString.Format(Datas.getArString("Common.CrystalID"), id);
        }

        return data.m_name;
    }

    public static string getCrystalName(int quality, int level)
    {
        foreach (var val in DataLookupsCache.Instance.getKVList<CrystalData>())
        {
            if ((int)val.Value.m_quality == quality && val.Value.m_level == level)
            {
                return val.Value.m_name;
            }
        }

        return CString.Format(Datas.getArString("HeroSpirit.HeroQualityLevel"), quality, level);
    }

    public static string getHeroMedalDoc(int heroMedalID)
    {
        HeroMedalData heroMedalData = DataLookupsCache.Instance.SearchDataByID<HeroMedalData>(heroMedalID);
        if (heroMedalData == null)
            return CString.Format(Datas.getArString("HeroMedal.IdInvalid"), heroMedalID);

        return heroMedalData.m_doc;
    }

    public static void showResourceIcon(RawImage imageUI, int resourceId)
    {
        if (imageUI == null)
            return;

        ResourceTypeData resourceData = DataLookupsCache.Instance.SearchDataByID<ResourceTypeData>(resourceId);
        if (resourceData == null)
            return;

        imageUI.SafeSetImage(resourceData.m_small_icon);
    }

    public static void showResourceIcon(Image imageUI, int resourceId)
    {
        if (imageUI == null)
            return;

        ResourceTypeData resourceData = DataLookupsCache.Instance.SearchDataByID<ResourceTypeData>(resourceId);
        if (resourceData == null)
            return;

        imageUI.SafeSetImage(resourceData.m_small_icon);
    }
    /////////////////////////////////////////////////////////////////Variable/////////////////////////////////////////////////////////////////
    private float m_progress_tip_timer = 0.0f;
    private bool m_is_acting = false;
    private ActionQueueModule m_action_queue_module = new ActionQueueModule();
    private OrderedHudModule m_order_hud_module = new OrderedHudModule();
    private ResourceUpdateModule m_res_update_module = new ResourceUpdateModule();
    private BuffChangeModule m_buff_update_module = new BuffChangeModule();
    private SurveyPushModule m_survey_push_modele = new SurveyPushModule();    
    private BubbleActionModule m_bubble_action_module = new BubbleActionModule();
    private BaseGuideModule m_base_guide_module = new BaseGuideModule();
    private IOSCollectRewardModule m_ios_collect_reward_module = new IOSCollectRewardModule();
    private AssetUpdateModule m_asset_update_module = new AssetUpdateModule();
    private NoticeMainModule m_notice_main_module = new NoticeMainModule();
    private AllianceChangeModule m_allianceChangeModule = new AllianceChangeModule();
    private DiscoverTileModule m_discover_module = new DiscoverTileModule();

    /////////////////////////////////////////////////////////////////Constructor/////////////////////////////////////////////////////////////////
    public HudModule()
    {
        m_handler_name = "HudModule";
        TimerManager.Instance.registerTimerHandler(this);
        TimerManager.Instance.SetTimer(getHandlerName(), 1, (int)AutoTimerType.HUD_HANG);
        PushDelegate.m_reRewardDelegate = NetControler.getInstance().sendPackReward;
        PushDelegate.m_SetReJoinAccountInfo = ServerHistoryData.Instance.updateServerReJoinAccountInfo;
        PushDelegate.m_SendCoinOutDataDelegate = delegate { Map_Login_View.SendCoinOutDataToServer(false); };
    }

    /////////////////////////////////////////////////////////////////Methods/////////////////////////////////////////////////////////////////
    public void releaseHudModule()
    {
        TimerManager.Instance.removeTimeListener(getHandlerName(), (int)AutoTimerType.HUD_HANG);
        UIManager.Instance.clearCacheUI();
    }

    public override void timeOut(int type, int id)
    {
        if(type == (int)AutoTimerType.HUD_HANG)
        {
            m_action_queue_module.OnUpdate();            
        }
    }

    public void addActionData(ActionQueueItem action_data)
    {
        if (action_data.m_need_parallel)
        {
            m_order_hud_module.addActionData(action_data);
        }
        else
        {
            m_action_queue_module.addActionData(action_data);
        }
    }

    public void addActionDataHead(ActionQueueItem action_data)
    {
        if (action_data.m_need_parallel)
        {
            m_order_hud_module.addActionDataHead(action_data);
        }
        else
        {
            m_action_queue_module.addActionDataHead(action_data);
        }
    }

    public void addActionDatas(List<ActionQueueItem> list)
    {
        if (list == null)
            return;

        foreach (var val in list)
        {
            m_action_queue_module.addActionData(val);
            if(val.m_type == ActionQueueType.TIPS)
            {
                Debuger.Log("Content:" + Datas.getArString(FloatWordData.Instance.getData(val.m_tip_content_type)));
            }
            else if(val.m_type == ActionQueueType.POP_WINDOW)
            {
                Debuger.Log("WindowName:" + val.m_popwindow_name);
            }
        }       
    }

    public bool isParallelEmpty()
    {
        return m_order_hud_module.isEmpty() && m_res_update_module.isEmpty();
    }

    public bool isEmpty()
    {       
        return m_action_queue_module.isEmpty();
    }
    
    public void setActionStay(bool ret)
    {
        m_action_queue_module.setActionStay(ret);
    }    

    public void checkPushData(Hashtable data)
    {
        if (!PushDelegate.checkPushData(data))
            return;

        if (m_survey_push_modele.canPush(data))
        {
            addActionDataHead(m_survey_push_modele.getActionData());            
        }
        m_res_update_module.canPush(data);
        m_discover_module.addTile(data);
        m_ios_collect_reward_module.canPush(data);     
        m_base_guide_module.checkForceGuide();    
        m_bubble_action_module.addBubbleList(data);       
        m_notice_main_module.checkNoticeMain();
        
        m_allianceChangeModule.checkAlNameNickName(data);
    }

    public void checkPushDatas(List<Hashtable> list)
    {
        if (list == null)
            return;

        for(int idx = 0; idx < list.Count; ++idx)
        {
            checkPushData(list[idx]);
        }
    }

    //一次处理20秒内的obsolete信息，这样不容易被顶掉（上一个界面关闭之前会发新的协议，上一个界面已经被关了）
    public static long CAN_HANDLE_OBSOLETE_TIME = 20;
    public void checkPushDatasByObsolete(List<Hashtable> list)
    {
        if (list == null)
            return;

        var now = NetControler.getInstance().curServerTime();
        for (int idx = 0; idx < list.Count; ++idx)
        {
            if (list[idx].Count == 1 && list[idx].ContainsKey(ProtoIndexDefines.PROT_OBSOLETE_PUSH) && list[idx][ProtoIndexDefines.PROT_OBSOLETE_PUSH] is Hashtable)
            {
                var svr_time = Commander.getCommandSvrTime((list[idx][ProtoIndexDefines.PROT_OBSOLETE_PUSH] as Hashtable)["push_params"] as Hashtable);
                if (now - svr_time > CAN_HANDLE_OBSOLETE_TIME)
                    continue;
            }

            checkPushData(list[idx]);
        }
    }

    public void delAllianceFuncNotice()
    {
        m_notice_main_module.delAllianceFuncNotice();
    }

    public void showTips(string tip_content, int tip_content_type)
    {
        m_order_hud_module.showTips(tip_content, tip_content_type);
    }


    public static string makeFloatWord(ArrayList result_list, int type)
    {
        string result_str = "";

        switch(type)
        {
            case FloatWordDefines.GOLD_COST:                
                result_str = getFormatString("Common.GemSpeedup", result_list);
                break;
            case FloatWordDefines.RESOURCE_REWARD_LIMIT:
                result_str = getFormatString("Dg.StrRewardResourceLimit", result_list);
                break;
            case FloatWordDefines.MATTER_REWARD_LIMIT:
                result_str = getFormatString("Dg.StrRewardMaterialLimit", result_list);
                break;
            case FloatWordDefines.ITEM_REWARD_LIMIT:
                result_str = getFormatString("Dg.StrRewardItemLimit", result_list);
                break;
            case FloatWordDefines.IN_BATTLE:
                result_str = getFormatString("Dg.StrForbidInWarSpeedup", result_list);
                break;
            case FloatWordDefines.STRING_1:
                result_str = getFormatString("Cs.Str1Content", result_list);
                break;
            case FloatWordDefines.STRING_2:
                result_str = getFormatString("Cs.Str2Content", result_list);
                break;
            case FloatWordDefines.BOUNTY_TARGET_UPDATE:
                result_str = getFormatString("Bounty.UpdateToast", result_list);
                break;
            case FloatWordDefines.BOUNTY_BUY_SUCCESS:
                result_str = getFormatString("Bounty.BuySuccessToast", result_list);
                break;
            case FloatWordDefines.NOT_ENOUGH_PACKAGE:
                result_str = getFormatString("Tip.NoSpaceForItem", result_list);
                break;
            case FloatWordDefines.NPC_UNLOCK_TIP:
                result_str = getFormatString("Npc.TipUnlockNpc", result_list);
                break;
            case FloatWordDefines.LIMIT_REWARD:
                result_str = getFormatString("Dg.StrRewardReachLimit", result_list);
                break;
            case FloatWordDefines.NO_FORTRESS:
                result_str = getFormatString("TroopAttack.NoFortress", result_list);
                break;
            case FloatWordDefines.ATTACK_NOT_VALID:
                result_str = getFormatString("TroopAttack.NotVaild", result_list);
                break;
            case FloatWordDefines.NO_PERMISSION_BUILD:
                result_str = getFormatString("AllianceBuildings.NoPermission", result_list);
                break;
            case FloatWordDefines.NO_ENOUGH_INVENTORY:
                result_str = getFormatString("Items.NoMoreInventory", result_list);
                break;
            default:              
                break;
        }

        return result_str;
    }

    public static string makeTipFloatWord(int word_id, ArrayList result_list)
    {        
        return getFormatString(FloatWordData.Instance.getData(word_id), result_list);
    }

    public static void selectAllance()
    {
        AllianceBriefData data = AllianceManager.Instance.m_player_alliance_brief;
        if (data == null)
            return;

        Hashtable ht = new Hashtable();
        ht.Add("special_id", (int)WorldUI.MAP_UI);
        ht.Add("mytab", data.m_id);

        Debuger.Log("selectAllance asdf:" + data.m_id);

        ScreenController sc = ScreenController.getInstance();
        sc.showScreen(GameDefines.SCREEN_CITY, ht);
        sc.showWin(GameDefines.WIN_WORLD);
        message msg = new message(Hud_Window.MESSAGE_SHOW_ALLIANCE_SCENE);
        MessageCenter.Instance().sendMessage(msg);
    }


    private static string getFormatString(string format, ArrayList result_list)
    {
        string result_str = format;
        string color_str;
        if (result_list != null && result_list.Count > 0)
        {
            for (int i = 0; i < result_list.Count; ++i)
            {
                color_str = getColorResult(result_list[i]);

                Hashtable hashtable = result_list[i] as Hashtable;
                if (hashtable != null && hashtable.ContainsKey("iscolor"))
                {
                    if (hashtable["iscolor"].ToString().CompareTo("1") == 0)
                    {
                        color_str = "<color=lime>" + color_str + "</color>";
                    }
                }
                
                result_str = result_str.Replace(CString.Format("{par{0}}", i), color_str);
            }
        }  
        
        return result_str;
    }

    private static string getColorResult(object colorOb)
    {
        if (colorOb is Hashtable)
        {
            var result = JsonTableToString((Hashtable)colorOb);
            try
            {
                result = FormatHelper.FormatContent(result);
            }
            catch(System.Exception e)
            {
                Debuger.LogError("HudModule getColorResult FormatContent error,has special char(<>)?,please check it.");    
            }
            
            return result;
        }
        else if(colorOb is string[])
        {
            var result = FormatHelper.FormatContent((string[])colorOb);
            return result;   
        }
        else if(colorOb is System.Collections.ArrayList)
        {
            System.Collections.ArrayList list = (System.Collections.ArrayList)colorOb;
            string[] arr = new string[list.Count];
            int index = 0;
            foreach (var item in list)
            {
                arr[index] = FormatHelper.FormatContent(item.ToString());
                index++;
            }
            var result = FormatHelper.FormatContent(arr);
            return result;
        }
        else if (colorOb is string)
        {
            string result = "";
            try
            {
               result = FormatHelper.FormatContent((string)colorOb as string);
            }
            catch(System.Exception e)
            {
                Debuger.LogError(e.ToString()+"\ncolorOb:"+colorOb+"\nHudModule getColorResult FormatContent error,has special char(<>)?,please check it.");
            }
            return result;
        }

        return "";
    }

    // Hashtable数据转成string格式，用于替换
    private static string JsonTableToString(Hashtable colorOb)
    {
        string p_str = "";
        Hashtable context = null;
        if(colorOb != null)
        {
            context = (Hashtable)colorOb["getContent"];
            if(context == null)
            {
                context = new Hashtable();
            }
#if ANDROID
            p_str = SwitchLanguage.switchAndroidHashTable(context);
#elif UNITY_IPHONE && !UNITY_EDITOR
            p_str = SwitchLanguage.switchIOSHashTable(context);
#endif
        }

        return p_str;
    }

    public void showGuideNow()
    {
        m_base_guide_module.showGuideNow();
    }

    public static bool canShowRecommentAlliance()
    {
        int nDelay = GameConstantData.Instance.recommend_created_al_need_day * 24 * 3600;
        if (NetControler.getInstance().curServerTime() < (PlayerData.Instance.m_account_created_time + nDelay))
        {
            return false;
        }

        if (AllianceManager.Instance.m_player_alliance_brief != null)
        {
            return false;
        }

        if (StoreHouse.getAssetQutity("general_574") > 0)       //游侠证无法继续推荐加入联盟
        {
            return false;
        }

        AllianceHelp instance = AllianceHelp.Instance;
        var list = instance.getDataAsClone();
        foreach (KeyValuePair<long, AllianceBrief> kvp in list)
        {
            if (instance.hasApplyed(kvp.Value.m_id))
            {
                return false;
            }
        }

        return true;
    }
}
