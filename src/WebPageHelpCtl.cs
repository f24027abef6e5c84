/*
 * Controls the in-game web help window. Opening turns a numeric status into a URL and hands it to
 * the view, and several paths broadcast the window's own close action. Init subscribes to every
 * window opening, so opening most other windows dismisses this one, and resuming the app closes it
 * too. Pages in the web view send JSON back through action_page_msg, which turns each entry into a
 * broadcast message with typed parameters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class WebPageHelpCtl : WindowBaseCtl
{
	public WebPageHelpCtl()
	{
	}

	IEnumerator action_init(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_init(hash_param));

		// Every window-open broadcast is routed to action_other_view_open, which decides whether
		// this window should close.
		MsgManager.AddListener("window_action_open:begin", MsgHelper.Action("WebPageHelp", "action_other_view_open"), false);

		yield break;
	}

	public override IEnumerator action_open (Hashtable hash_param)
	{
		yield return StartCoroutine (base.action_open (hash_param));

		// The openers (a mail's help link, a pushed survey) name no page: the help page, 0.
		int status = hash_param.ContainsKey("status") ? (int)hash_param ["status"] : 0;
		if (0 == status) {

			PlayerModel.ClearHelpBubble();
			
			//合成数据
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			MdNetParam.AddBasesParam (builder);

			string key = builder.ToString();
			// Strips a leading '&' so the query joins the help URL directly, e.g. "&uid=7" becomes
			// "uid=7"; an empty builder leaves the bare help URL.
			if (key.Length > 0 && '&' == key[0])
				key = key.Substring(1);

			string url = Const.s_help_url + key;
			
			AddParam (hash_param, "url", url);
		} else if(1 == status ){
			AddParam (hash_param, "url", "https://privacy-policy.game-studio.example");
		} else {
			Debug.LogError("param error!");

			MsgManager.Broadcast( MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable() );
			yield break;
		}
		
		// Status is written back so the view can choose the window title from it even when the
		// caller left it out.
		AddParam(hash_param, "status", status);

		RenderView (hash_param);

		yield break;
	}

	public IEnumerator action_other_view_open (Hashtable hash_param)
	{
		Transform trans = (Transform)hash_param ["trans"];
		// Window transforms carry the WINDOW_END suffix; removing it gives the plugin name to
		// compare against.
		string target_name = trans.name.Replace (WindowManager.WINDOW_END, string.Empty);
		// Overlay windows and this window itself are exempt, and any other window opening closes
		// the help page.
		if (target_name != "Tip" && target_name != "Mask" &&target_name != "Main" && target_name != "Effect" && target_name != "WebPageHelp") {
			MsgManager.Broadcast( MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable() );
		}

		yield break;
	}

	void OnApplicationPause(bool pause)
	{
		// Closes on resume; the view destroys its web view on pause, so a resumed window would
		// have nothing to show.
		if (!pause) {
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		}
	}
	
	public override IEnumerator action_close (Hashtable hash_param)
	{
		yield return StartCoroutine (base.action_close (hash_param));
		
		RenderView (hash_param);

		yield break;
	}

	public IEnumerator action_close_btn (Hashtable hash_param)
	{
		MsgManager.Broadcast( MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable() );
	
		yield break;
	}

	public IEnumerator action_mail_us_btn (Hashtable hash_param)
	{
		List<string> recipients = new List<string>();
		recipients.Add(DocmData.GetLabel(63022));
		
		Hashtable mail_param = new Hashtable ();
		mail_param.Add("type", 4);
		MsgManager.Broadcast (MsgHelper.Action ("MailWrite", "action_open"), mail_param);

		MsgManager.Broadcast( MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable() );
		yield break;
	}

	public IEnumerator action_page_msg( Hashtable hash_param )
	{
		string args = (string)hash_param ["args"];

		Debug.Log ("page_msg args:" + args);
		// Expects a JSON array of {event, params} objects where each param is a [key, type, value]
		// triple, e.g. [{"event":"E","params":[["id","int","5"]]}] broadcasts E with id = 5;
		// invalid or non-array input is ignored.
		JSONObject jsonArray = new JSONObject(args);
		if(!JSONObject.IsValid(jsonArray) || jsonArray.type != JSONObject.Type.ARRAY){
			yield break;
		}
		
		var count = jsonArray.list_count;
		for (var i = 0; i < count; i++) {
			var item = jsonArray[i];

			string event_name = item["event"].str;

			Hashtable event_hash = new Hashtable();
			
			JSONObject param_array = item["params"];
			var param_count = param_array.list_count;
			for (var j = 0; j < param_count; j++) {
				var param_item = param_array[j];

				string key = param_item[0].str;

				// The first occurrence of a key wins and later duplicates are skipped.
				if(event_hash.ContainsKey(key)) continue;

				// Types other than string, bool, int and float drop the parameter; a value that
				// fails to parse throws from Parse.
				switch(param_item[1].str){
					case "string":event_hash.Add(key, param_item[2].str);break;
					case "bool":event_hash.Add(key, bool.Parse(param_item[2].str));break;
					case "int":event_hash.Add(key, int.Parse(param_item[2].str));break;
					case "float":event_hash.Add(key, float.Parse(param_item[2].str));break;
				}
			}

			// Each array entry becomes its own broadcast, in array order.
			MsgManager.Broadcast(event_name, event_hash);
		}
		
		yield break;

	}

}
