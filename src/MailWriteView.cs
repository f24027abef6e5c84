/*
 * Runs a mail-compose window. view_open fills the recipient and body from the caller's map, shows
 * either the editable or the fixed recipient tab, and focuses one input. The body exists in two
 * views that swap: an editable scroll input under content_part_root and a read-only label
 * static_desc under static_input_root. The callbacks and OpenStaticLabel copy the text between
 * these two views. view_send_btn validates the recipient and body by mail type, sends the request,
 * waits for the reply, and on success closes windows and broadcasts the stored callback. The
 * editability flag, callback and uid stored by view_open are read later by view_send_btn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MailWriteView : WindowBaseView
{
	UIPlayTween play_tween;
	/// <summary>
	/// Line limit for the body. Touching a body of 25 or more lines cuts it to its first 25 lines,
	/// and sending more than 25 lines is rejected except for type 4.
	/// </summary>
	private const int SEND_MAX_LINE = 25;
	private TabGroup m_can_edit_tab_group = new TabGroup();
    private bool m_addr_can_edit = true;				// 收件人是否允许自己编辑
	/// <summary>
	/// Message name broadcast with m_call_back_param after a successful send. Nothing is broadcast
	/// while it is empty.
	/// </summary>
	private string m_call_back = string.Empty;
	private Hashtable m_call_back_param = new Hashtable();

    private int m_uid = -1;		// 客服查找玩家的时候要传过去
	// 初始化
    public override void view_init(Hashtable map)
    {
        m_ui_container.Prepare( "can_input_tab", "can_not_input_tab", "content_input" );
		// Both recipient forms join one group so view_open can switch between them with SetTab.
		m_can_edit_tab_group.AddTab(m_ui_container["can_input_tab"].transform);
		m_can_edit_tab_group.AddTab(m_ui_container["can_not_input_tab"].transform);

        m_ui_container["content_part_root"]["content_scroll_ctl"].inputCallBack = ContentInputCallback;
		m_ui_container["content_part_root"]["content_scroll_ctl"].touchCallBack = ContentInputTouchCallback;
		m_ui_container["can_input_tab"]["to_input"].inputCallBack = ToInputCallBack;
		m_ui_container["can_input_tab"]["to_input"].touchCallBack = ToTouchCallBack;

		play_tween = m_trans.GetComponent<UIPlayTween>();
    }

	// 收件人输入框完成输入
	private void ToInputCallBack()
	{

	}

	// 触摸收件人输入框
	private void ToTouchCallBack()
	{
		// The static label holds the latest body text, so it is copied into both the body label
		// and the scroll input before the editable part is shown again.
		Util.ChangeWindowPos("MailWrite", 0, false);
		m_ui_container["can_input_tab"]["to_input"].nativeEdit.SetRectNative( m_ui_container["can_input_tab"]["to_input"].input.label.transform );
		m_ui_container["content_input"].text = m_ui_container["static_input_root"]["static_desc"].text;
		m_ui_container["content_scroll_ctl"].input.value = m_ui_container["static_input_root"]["static_desc"].text;
		m_ui_container["static_input_root"].active = false;
		m_ui_container["content_part_root"].active = true;
	}

	private void ContentInputTouchCallback()
	{
		m_ui_container["static_input_root"].active = false;
		m_ui_container["content_input"].text = m_ui_container["static_input_root"]["static_desc"].text;
		m_ui_container["content_scroll_ctl"].input.value = m_ui_container["static_input_root"]["static_desc"].text;
        m_ui_container["content_part_root"]["content_scroll_ctl"].nativeEdit.SetRectNative(m_ui_container["content_part_root"]["input_widget"].transform);
		m_ui_container["content_part_root"].active = true;

		// Example: a body of 30 newline-separated lines splits into 30 parts; since 30 >= 25,
		// LimitText keeps parts 0 to 24 joined by "\n". A body of exactly 25 lines is rebuilt
		// unchanged.
		string content = m_ui_container["content_part_root"]["content_scroll_ctl"].input.value;
		string[] arr = content.Split('\n');
		if (arr.Length >= SEND_MAX_LINE)
        {
			m_ui_container["content_part_root"]["content_scroll_ctl"].input.value = LimitText(arr);
			m_ui_container["content_part_root"]["content_input"].text = LimitText(arr);
        }
	}

    // 正文输入完成回调
    private void ContentInputCallback()
    {
		// Commits the edited value to the read-only label, then swaps back to the read-only view.
		m_ui_container["static_input_root"]["static_desc"].text = m_ui_container["content_scroll_ctl"].input.value;
		m_ui_container["content_part_root"].active = false;
		m_ui_container["static_input_root"].active = true;
    }

	// 打开界面
    public override IEnumerator view_open(Hashtable map)
    {
		m_ui_container[m_trans].active = true;

		// 如果存在tween动效的话
		if(play_tween != null)
		{
			play_tween.Play(true);
		}

		m_ui_container["title"].text = DocmData.GetLabel(46015);

		// "type" and "can_addr_edit" must be present as int and bool, because unboxing a missing
		// entry throws.
		string address = (string)map["address"];
		string content = (string)map["content"];
		// 0 军团私信成员     1 发给军团管理员	   3  客服
        int type = (int)map["type"];
		this.m_addr_can_edit = (bool)map["can_addr_edit"];
        // Type 1 always uses the fixed recipient label, whatever the flag says. view_send_btn uses
        // the same test to choose which field to read, so the two conditions must match.
        if ((type == 1) || !m_addr_can_edit )	// 代表不可编辑收件人
		{
			m_ui_container["info_lb"].active = false;
			m_can_edit_tab_group.SetTab(m_ui_container["can_not_input_tab"].transform);
			m_ui_container["can_not_input_tab"]["to_display"].text = address;
		}
		else
		{
			m_can_edit_tab_group.SetTab(m_ui_container["can_input_tab"].transform);
			m_ui_container["can_input_tab"]["to_input"].text = address;
			m_ui_container["can_input_tab"]["to_input"].input.value = address;
		}

		if (map.ContainsKey("call_back"))
        {
			m_call_back = (string)map["call_back"];
        }

		if (map.ContainsKey("call_back_param"))
        {
			m_call_back_param = (Hashtable)map["call_back_param"];
        }

		// Reset on every open so a uid from an earlier open is not reused when the map has none.
		m_uid = -1;
        if (map.ContainsKey("uid"))
        {
			m_uid = (int)map["uid"];
        }

		// The same body goes into the label, the input value and the static label, so both views
		// start with the same text.
		m_ui_container["content_input"].text = content;
		m_ui_container["content_scroll_ctl"].input.value = content;
		m_ui_container["static_input_root"]["static_desc"].text = content;
		m_ui_container["static_input_root"].active = false;


		// Focuses the recipient input when it can be edited, otherwise the body input.
		if(m_addr_can_edit && type != 1)
		{
			m_ui_container["can_input_tab"]["to_input"].input.OnClick();
		}
		else
		{
			m_ui_container["content_part_root"]["content_scroll_ctl"].input.OnClick();
		}
        yield break;
    }

	// 关闭界面
    public override IEnumerator view_close(Hashtable map)
    {
		// Saves the body into the static label first. With a tween, the tween plays in reverse
		// instead of the window being deactivated here.
		OpenStaticLabel();

		if(play_tween != null)
		{
			play_tween.Play(false);
		}
		else
		{
			m_ui_container[m_trans].active = false;
		}

		yield return false;
    }

	// 发送按钮
    public IEnumerator view_send_btn(Hashtable map)
    {
		OpenStaticLabel();

		// The type comes from the send map and is checked together with m_addr_can_edit from
		// view_open.
		int type = (int)map["type"];
		string address = string.Empty;
		if ((type == 1) || !m_addr_can_edit)
		{
            address = m_ui_container["can_not_input_tab"]["to_display"].text;
		}
		else
		{
            address = m_ui_container["can_input_tab"]["to_input"].text;
		}

		string content = string.Empty;
		// 单独IAP系统邮件
		// 普通邮件
        if (type == 4)
        {
            if (map.Contains("iap_content"))
            {
				string item_list = (string)map["iap_content"];
                // Type 4 adds the item list after a blank line, so "Hi" plus "A x1" gives "Hi\n\nA
                // x1".
                content = m_ui_container["content_input"].text + "\n\n" + item_list ;
            }
            else
            {
				content = m_ui_container["content_input"].text;
            }
        }
		else
		{
			content = m_ui_container["content_input"].text;
		}
		
		// Example: " bob;ann; " trims to "bob;ann;", then the final ';' is dropped to give
		// "bob;ann", so Split yields two names and no empty trailing entry.
		address = address.Trim();
		if (address.EndsWith(";"))
		{
			address = address.Substring(0, address.Length - 1);
		}
        if (string.IsNullOrEmpty(address))
        {
            Hashtable map1 = new Hashtable();
            map1.Add("content", DocmData.GetErrorDesc(10116));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map1);
            yield break;
        }
        // A body made only of whitespace is rejected as empty.
        if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(content.Trim()))
        {
			Hashtable map1 = new Hashtable();
			map1.Add("content", DocmData.GetErrorDesc(10020));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map1);
			yield break;
        }


        SendMail param;
        param = default(SendMail);
        param.m_user_list = new List<string>();
        param.m_send_type = type;
        if (type == 0 || type == 4)      // 发送给军团成员或者系统IAP邮件
        {
            string[] username_list = address.Split(';');

			for(int i=0; i<username_list.Length; i++)
			{
				string username = string.Empty;
                // 要去掉军衔
                if (m_uid > 0 && username_list[i].Contains("("))
                {
                    username = username_list[i].Substring(username_list[i].IndexOf(')') + 1);
                }
                else
                {
                    // 客服邮件 或 是gm邮件的时候 已经不存在军衔信息了，不需要自己去掉前面（）里面包含的内容
                    username = username_list[i];
                }

				EnumErrType err = Util.CheckInputName(username, 3);
                // 如果收收件地址不允许修改，需要排除检查机制中关于 “一个字符和两个字符不能建立私信关系”这个限制
                // 现在改为 只有IAP系统邮件才不自动检查是否有效，其余均需要自动检查
                if( !m_addr_can_edit && type == 4 )
                {
                    err = EnumErrType.none;
                }
				
				if(  err != EnumErrType.none )
				{
					Hashtable map1 = new Hashtable();
					map1.Add("content", DocmData.GetErrorDesc(10039));
					MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map1);
					yield break;
				}
				param.m_user_list.Add(username_list[i]);
			}

            // Counted only after every entry has passed its name check; more than five recipients
            // is rejected.
            if (param.m_user_list.Count > 5)
            {
                Hashtable map1 = new Hashtable();
                map1.Add("content", DocmData.GetErrorDesc(10124));
                MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map1);
                yield break;
            }
			// 发送给军团管理员
		}
		else if (type == 1)
		{
            // Keeps the text after the first ')': "(Guild)Name" gives "Name". With no ')', IndexOf
            // returns -1 and the whole address is kept.
            address = address.Substring(address.IndexOf(')') + 1, address.Length - address.IndexOf(')') - 1);
            param.m_alliance_name = address;
			EnumErrType err = Util.CheckInputName(address, 3);
			if(  err != EnumErrType.none )
			{
				Hashtable map1 = new Hashtable();
				map1.Add("content", DocmData.GetErrorDesc(10039));
				MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map1);
				yield break;
			}
		}

		content.TrimEnd(new char[0]);
        // \p{Cs} matches UTF-16 surrogate code units, so characters outside the Basic Multilingual
        // Plane, such as many emoji, are removed before the length and line checks.
        content = System.Text.RegularExpressions.Regex.Replace(content, @"\p{Cs}", string.Empty);
        // Only these exact strings count as empty after the removal; a body of three newlines
        // passes.
        if (content == string.Empty || content == "\n" || content == "\n\n")
        {
			SetErrorWindow(DocmData.GetErrorDesc(10201));
            yield break;
        }

        // Length counts UTF-16 chars after the removal. The 400-char and line limits do not apply
        // to type 4, which carries the appended item list.
        if (content.Length > 400 && type != 4)
        {
			SetErrorWindow(DocmData.GetErrorDesc(10223));
            yield break;
        }

		string [] arr = content.Split('\n');
        if (arr.Length > SEND_MAX_LINE && type != 4)
        {
			SetErrorWindow(DocmData.GetErrorDesc(10224));
            yield break;
        }

        param.m_content = content;

		MdNetParam net_param;
		// With a uid and a type other than 4, the request is addressed by uid and the recipient
		// list is not sent; in every other case the whole SendMail struct is sent.
		if( m_uid > 0 && type != 4 )
		{
			// 给其他玩家发信
			net_param = MailModel.RequestSendMail(param.m_send_type, m_uid, param.m_content);
		}
		else
		{
			net_param = MailModel.RequestSendMail(param);
		}

		yield return StartCoroutine(NetProtocol.SyncRequest(net_param));

        // Only code 0 runs the success path; any other code leaves the window open.
        int err_code = NetProtocol.GetErrCode(net_param, true);
        if (err_code == 0)
        {
            // Order matters: the Error window is closed last because the callback broadcast just
            // before it may open one.
            MsgManager.Broadcast(MsgHelper.Action("MailWrite", "action_close"), new Hashtable());
            if (!m_call_back.Equals(String.Empty))
            {
                MsgManager.Broadcast(m_call_back, m_call_back_param);
            }
            
            // 如果是从联系GM窗口发的，需要关闭以下联系GM界面
            if (WindowManager.GetActive("HeroSettingContact"))
            {
                MsgManager.Broadcast(MsgHelper.Action("HeroSettingContact", "action_close"), new Hashtable());
            }

            // 在回复私信的时候会涉及到callback 会调用私信窗口加载数据  由于该数据后台可能会返回错误码 就会出现私信窗口和错误窗口同时显示的问题
            if (WindowManager.GetActive("Error"))
            {
                MsgManager.Broadcast(MsgHelper.Action("Error", "action_close"), new Hashtable());
            }
        }
        yield return null;
    }

    private void SetErrorWindow(string content)
    {
        Hashtable Ht = new Hashtable();
        // Checks after the name checks report through the PromptInfo window, not the Error window
        // used above.
        Ht.Add("prompt_type", 1);
        Ht.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), Ht);
    }

	// 跳转到-收件人-填写
	public void view_to_input_sp(Hashtable map)
	{
		// Switches to the editable body and focuses its input.
		m_ui_container["static_input_root"].active = false;
		m_ui_container["content_part_root"].active = true;
		m_ui_container["content_part_root"].input.OnClick();
	}

	// 关闭btn
    private IEnumerator view_close_btn(Hashtable map)
    {
        // Waits one frame before reading the texts. If any of the three is non-empty, a prompt
        // asks for confirmation, and its right button sends action_confirm_close; otherwise that
        // message is sent at once.
        yield return new WaitForEndOfFrame();
        if (m_ui_container["content_input"].text != String.Empty || 
            m_ui_container["static_desc"].text != String.Empty ||
            m_ui_container["to_input"].text != String.Empty)
        {

			OpenStaticLabel();
            Hashtable ht = new Hashtable();
            ht.Add("prompt_type", 6);
			ht.Add("content", DocmData.GetLabel(10064));
            ht.Add("right_btn_lb", DocmData.GetLabel(33224));
			ht.Add("right_callback", MsgHelper.Action("MailWrite", "action_confirm_close"));
            MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), ht);
        }
        else
        {
			OpenStaticLabel();
            MsgManager.Broadcast(MsgHelper.Action("MailWrite", "action_confirm_close"), new Hashtable());
        }
    }

    // 点击黑色背景
    public void view_black_bg(Hashtable map)
    {
		OpenStaticLabel();
    }

	public void OpenStaticLabel()
    {
		// Copies the edited body into the read-only label and shows it. Close, send, the close
		// button and a background tap all call this first.
		m_ui_container["static_input_root"]["static_desc"].text = m_ui_container["content_input"].text;
		m_ui_container["static_input_root"].active = true;
		m_ui_container["content_part_root"].active = false;
    }

	private string LimitText(string[] arr)
	{
		string limit_ret = string.Empty;
		// Precondition: arr needs at least SEND_MAX_LINE entries, because indexes 0 to 24 are read
		// without a check. ContentInputTouchCallback calls this only when arr.Length >= 25.
		for(int i=0; i<SEND_MAX_LINE; i++)
		{
			if(i == 0)
			{
				limit_ret += arr[i];
			}
			else 
			{
				limit_ret += "\n" + arr[i];
			}
		}
		return limit_ret;
	}
}
