/*
 * Controls an account popup. action_open copies the caller's keys into the view parameters through
 * AddParam and chooses a layout. It also stores the message names and parameter tables that the
 * buttons later broadcast through MsgManager. It checks four cases in order: a single center
 * button, a left/right pair with a description, a device list for page_state 2 and a bare
 * left/right pair for page_state 3. Nothing is rendered unless page_state is present and one case
 * matches. Stored callbacks stay in their fields between opens until a later open overwrites them.
 */
using UnityEngine;
using System.Collections;

public class AccountPopCtl : WindowBaseCtl
{
	/// <summary>
	/// Message names broadcast by the enter, left and right buttons; each is set only by the
	/// action_open branch that uses it.
	/// </summary>
	string m_center_btn_callback = null;
	string m_left_btn_callback = null;
	string m_right_btn_callback = null;

	/// <summary>
	/// Optional payloads sent with those messages; each is null when the caller supplied none.
	/// </summary>
	Hashtable m_center_btn_callback_param = null;
	Hashtable m_left_btn_callback_param = null;
	Hashtable m_right_btn_callback_param = null;

	public AccountPopCtl()
	{
	}

	IEnumerator action_init(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_init(hash_param));
		yield break;
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));

		// A Hashtable returns null for a missing key, so status is always forwarded, possibly as
		// null.
		AddParam(hash_param, "status", hash_param["status"]);

		if(hash_param.ContainsKey("page_state"))
		{
			// window_depth defaults to 0 when the caller gives none.
			if(hash_param.ContainsKey("window_depth"))
			{
				AddParam(hash_param, "window_depth", hash_param["window_depth"]);
			}
			else
			{
				AddParam(hash_param, "window_depth", 0);
			}

			AddParam(hash_param, "page_state", hash_param["page_state"]);

			// page_state must be a boxed int or the cast throws. It decides the layout only when
			// neither description set below is complete.
			int page_state = (int)hash_param["page_state"];

			// All three center keys are required. Because this case is tested first, a caller that
			// supplies both the center and the left/right keys gets the single-button layout.
			if(hash_param.ContainsKey("center_desc") && hash_param.ContainsKey("center_btn_desc") && hash_param.ContainsKey("center_btn_callback"))
			{//查看信息
				AddParam(hash_param, "center_desc", hash_param["center_desc"]);
				AddParam(hash_param, "center_btn_desc", hash_param["center_btn_desc"]);
				
				if(hash_param.ContainsKey("title_desc"))
				{
					AddParam(hash_param, "title_desc", hash_param["title_desc"]);
				}

				if(hash_param.ContainsKey("center_btn_callback_param"))
				{
					m_center_btn_callback_param = (Hashtable)hash_param["center_btn_callback_param"];
				}
				else
				{
					m_center_btn_callback_param = null;
				}
				
				m_center_btn_callback = (string)hash_param["center_btn_callback"];

				RenderView(hash_param);
			}
			else if(hash_param.ContainsKey("center_desc") && hash_param.ContainsKey("left_btn_desc") && hash_param.ContainsKey("right_btn_desc") && hash_param.ContainsKey("left_btn_callback") && hash_param.ContainsKey("right_btn_callback"))
			{//有callback的pop
				AddParam(hash_param, "center_desc", hash_param["center_desc"]);
				AddParam(hash_param, "left_btn_desc", hash_param["left_btn_desc"]);
				AddParam(hash_param, "right_btn_desc", hash_param["right_btn_desc"]);

				if(hash_param.ContainsKey("title_desc"))
				{
					AddParam(hash_param, "title_desc", hash_param["title_desc"]);
				}
				
				if(hash_param.ContainsKey("left_btn_callback_param"))
				{
					m_left_btn_callback_param = (Hashtable)hash_param["left_btn_callback_param"];
				}
				else
				{
					m_left_btn_callback_param = null;
				}
				
				if(hash_param.ContainsKey("right_btn_callback_param"))
				{
					m_right_btn_callback_param = (Hashtable)hash_param["right_btn_callback_param"];
				}
				else
				{
					m_right_btn_callback_param = null;
				}
				
				m_left_btn_callback = (string)hash_param["left_btn_callback"];
				m_right_btn_callback = (string)hash_param["right_btn_callback"];

				RenderView(hash_param);
			}
			else if(2 == page_state)
			{
				// The device list comes from AccountModel at open time, not from the caller.
				System.Collections.Generic.List<MultiDeviceBrief> multi_device_brief_list = AccountModel.GetMultiDeviceBriefList();

				AddParam(hash_param, "multi_device_brief_list", multi_device_brief_list);

				RenderView(hash_param);
			}
			else if(3 == page_state)
			{
				// Stores callbacks the same way as the two-button case but without descriptions. A
				// missing callback key stores null as the message name.
				if(hash_param.ContainsKey("left_btn_callback_param"))
				{
					m_left_btn_callback_param = (Hashtable)hash_param["left_btn_callback_param"];
				}
				else
				{
					m_left_btn_callback_param = null;
				}
				
				if(hash_param.ContainsKey("right_btn_callback_param"))
				{
					m_right_btn_callback_param = (Hashtable)hash_param["right_btn_callback_param"];
				}
				else
				{
					m_right_btn_callback_param = null;
				}
				
				m_left_btn_callback = (string)hash_param["left_btn_callback"];
				m_right_btn_callback = (string)hash_param["right_btn_callback"];
				
				RenderView(hash_param);
			}
		}

		yield break;
	}

	public override IEnumerator action_close (Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_close(hash_param));
		// Renders again with the closing parameters once the base close has finished.
		RenderView(hash_param);
		yield break;
	}

	/// <summary>
	/// Broadcasts the stored left message with its stored payload, or with null when none was
	/// given; the right and enter handlers do the same for theirs.
	/// </summary>
	public IEnumerator action_left_btn(Hashtable hash_param)
	{
		if(null != m_left_btn_callback_param)
		{
			MsgManager.Broadcast(m_left_btn_callback, m_left_btn_callback_param);
		}
		else
		{
			MsgManager.Broadcast(m_left_btn_callback, null);
		}

		yield break;
	}

	public IEnumerator action_right_btn(Hashtable hash_param)
	{
		if(null != m_right_btn_callback_param)
		{
			MsgManager.Broadcast(m_right_btn_callback, m_right_btn_callback_param);
		}
		else
		{
			MsgManager.Broadcast(m_right_btn_callback, null);
		}

		yield break;
	}

	public IEnumerator action_close_btn(Hashtable hash_param)
	{
		// Reaches this plugin's own action_close through MsgManager rather than calling it
		// directly, then renders.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
		RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_enter_btn(Hashtable hash_param)
	{
		if(null != m_center_btn_callback_param)
		{
			MsgManager.Broadcast(m_center_btn_callback, m_center_btn_callback_param);
		}
		else
		{
			MsgManager.Broadcast(m_center_btn_callback, null);
		}

		yield break;
	}
}
