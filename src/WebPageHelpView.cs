/*
 * Drives the help window's embedded UniWebView: opening reuses or creates the web view component,
 * wires its callbacks, sets the title and loads the URL supplied by the controller. A loading
 * animation and a 30-second timeout run until the first load callback; the timeout shows an error
 * and closes the window. Messages from the page are forwarded to the controller's page-message or
 * close actions, and insets keep the native view between two UI anchor objects. Closing and app
 * pause both unsubscribe from and destroy the web view, so each open starts with a fresh one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class WebPageHelpView : WindowBaseView
{
	/// <summary>
	/// Widget names prepared up front so m_ui_container can index them by name.
	/// </summary>
	private static string[] needAddWidgetObj = {"web_page", "web_page_obj", "top_left_root", "bottom_right_root", "mail_us_btn"};

	private UIPlayTween m_play_tween = null;

	private TabGroup m_web_page_help_tab_group = new TabGroup();

	private UniWebView m_web_view = null;

	/// <summary>
	/// True from a load request until the first load callback; it guards the one-time removal of
	/// the loading animation.
	/// </summary>
	private bool m_is_first_time = false;

	#region initView & openView & closeView
	public WebPageHelpView()
	{
	}

	public override void view_init( Hashtable hash_param )
	{
		base.view_init(hash_param);
		m_ui_container.Prepare(needAddWidgetObj);

		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;

		m_web_page_help_tab_group.AddTab(m_ui_container["web_page"].transform);
	}

	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans, true);
		
		m_ui_container [m_trans].active = true;
		m_play_tween.Play(true);
		
		//webview
		m_web_view = m_ui_container["web_page_obj"].gameObject.GetComponent<UniWebView>();
		if( null == m_web_view){
			m_web_view = m_ui_container["web_page_obj"].gameObject.AddComponent<UniWebView>();
			m_web_view.OnReceivedMessage += OnReceivedMessage;
			m_web_view.OnLoadComplete += OnLoadComplete;
			m_web_view.OnWebViewShouldClose += OnWebViewShouldClose;
			m_web_view.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
			m_web_view.InsetsForScreenOreitation += InsetsForScreenOreitation;
			
			m_web_view.AddUrlScheme("help");
		}
		m_web_view.SetShowSpinnerWhenLoading(false);
		
		SetWebPage (hash_param);

		yield break;
	}
	
	public override IEnumerator view_close(Hashtable hash_param)
	{
		MsgManager.Broadcast (MsgHelper.Action ("Mask", "action_close"), new Hashtable ());

	    if(null != m_web_view){//以前使用一个WebView,有一些问题,所以修改为使用N个
			m_web_view.Hide();
			m_web_view.OnReceivedMessage -= OnReceivedMessage;
			m_web_view.OnLoadComplete -= OnLoadComplete;
			m_web_view.OnWebViewShouldClose -= OnWebViewShouldClose;
			m_web_view.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;
			m_web_view.InsetsForScreenOreitation -= InsetsForScreenOreitation;
			// Destroys only the component, not its GameObject, so the next open adds a new web
			// view to the same object.
			GameObject.Destroy(m_web_view);
			m_web_view = null;
		}


		BoxCollider m_collider = UiUtil.SetClickable(transform, false);
		if(null != m_collider){
			m_collider.enabled = true;
		}

		// Plays the open tween in reverse when it exists, otherwise hides the root at once.
		if(null != m_play_tween){
			m_play_tween.Play(false);
		}else{
			m_ui_container [m_trans].active = false;
		}

		// Cancels a pending TimeOutCallback so a closed window does not report a timeout.
		CancelInvoke();
		
		yield break;
	}
	
	#endregion
	
	#region ReportProblem & HelpWebView
	private void SetWebPage(Hashtable hash_param)
	{
		m_web_page_help_tab_group.SetTab("web_page");

		// The controller always sets status before rendering; statuses other than 0 and 1 never
		// arrive here, because the controller filters them out.
		int status =(int) hash_param ["status"];
		if (0 == status) {
			//setting interface
			m_ui_container["window_top_root"]["title_desc"].text = DocmData.GetLabel(63021);
		} else if (1 == status) {
			m_ui_container["window_top_root"]["title_desc"].text = DocmData.GetLabel(63046);

		}
		m_web_view.url = (string)hash_param ["url"];
		m_web_view.Load();
		
		m_is_first_time = true;

		m_ui_container["web_page_root"]["anim_root"].active = true;
		ResourceManager.LoadAnimation(m_ui_container["web_page_root"]["anim_root"].transform, "animation/ui_weak_load");

		// If no load callback arrives within 30 seconds, TimeOutCallback shows an error and closes
		// the window.
		Invoke("TimeOutCallback", 30);

		m_ui_container ["mail_us_btn"].active = false;
	}
	
	private void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		// Any completion, successful or not, stops the timeout.
		CancelInvoke("TimeOutCallback");

		if(m_is_first_time){
			m_ui_container["web_page_root"]["anim_root"].active = false;
			GameObject.DestroyImmediate(m_ui_container["web_page_root"]["anim_root"]["ui_weak_load"].gameObject);

			m_is_first_time = false;
		}

		// On failure the web view stays hidden and the window stays open, with only the log entry.
		if (success) {
			webView.Show();
		} else {
			Debug.Log("Something wrong in webview loading: " + errorMessage);
		}
	}
	
	private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message) {
		Debug.Log("Received a message from native");
		Debug.Log(message.rawMessage);

		// A jump message carries a URL-escaped JSON payload in its key argument; the payload is
		// unescaped and handed to the controller's action_page_msg, and a missing key sends an
		// empty string.
		if (string.Equals(message.path, "jump")) {

			string key = string.Empty;
			if( message.args.ContainsKey("key") ){
				key = message.args["key"];
			}

			Hashtable hash_param = new Hashtable();
			hash_param.Add("args", WWW.UnEscapeURL(key));

			MsgManager.Broadcast( MsgHelper.Action("WebPageHelp", "action_page_msg"), hash_param);
		} else if (string.Equals(message.path, "close")) {

			MsgManager.Broadcast( MsgHelper.Action("WebPageHelp", "action_close"), new Hashtable());
		}

	}

	public void ShowAlertInWebview(float time, bool first)
	{
		if(first){
			m_web_view.EvaluatingJavaScript("sample(" + time +")");
		}
	}

	private void OnEvalJavaScriptFinished(UniWebView webView, string result) {
		Debug.Log("js result: " + result);
	}
	
	/// <summary>
	/// Allows the native close only for the current view, and drops the reference so later code
	/// does not use it.
	/// </summary>
	private bool OnWebViewShouldClose(UniWebView webView) {
		if (webView == m_web_view) {
			m_web_view = null;
			return true;
		}
		return false;
	}
	
	private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation) {
		return InsetsForScreenOreitation();
	}
	
	private UniWebViewEdgeInsets InsetsForScreenOreitation()
	{
		Camera camera = UICameraManeger.GetInstance().GetUICamera();
		Vector3 top_left   = camera.WorldToScreenPoint(m_ui_container["top_left_root"].transform.position);
		Vector3 bottom_right = camera.WorldToScreenPoint(m_ui_container["bottom_right_root"].transform.position);


		// Screen y grows upward while insets are measured from the top edge, so the top inset is
		// the height minus the scaled anchor y. For example, Screen.height 1920, helper height 960
		// and anchor y 1800 give 960 - 900 = 60, and a bottom_right y of 200 gives a bottom inset
		// of 100.
		int top = UniWebViewHelper.screenHeight - (int)(top_left.y*UniWebViewHelper.screenHeight/Screen.height);
		int bottom = (int)(bottom_right.y*UniWebViewHelper.screenHeight/Screen.height); 

		UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(top, 0, bottom, 0);
		return insets;
	}
	
	#endregion

	#region process something
	
	private void TimeOutCallback()
	{
		// Shows the error window before closing this one.
		string err_str = DocmData.GetErrorDesc(10000);
		
		Hashtable hash_param = new Hashtable();
		hash_param["content"] = err_str;
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash_param);
		
		MsgManager.Broadcast( MsgHelper.Action("WebPageHelp", "action_close"), new Hashtable());
	}

	private void HideWebView(){
		if(null != m_web_view){//以前使用一个WebView,有一些问题,所以修改为使用N个
			m_web_view.Hide();
			m_web_view.OnReceivedMessage -= OnReceivedMessage;
			m_web_view.OnLoadComplete -= OnLoadComplete;
			m_web_view.OnWebViewShouldClose -= OnWebViewShouldClose;
			m_web_view.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;
			m_web_view.InsetsForScreenOreitation -= InsetsForScreenOreitation;
			// DestroyImmediate removes the component at once rather than at the end of the frame.
			GameObject.DestroyImmediate(m_web_view);
			m_web_view = null;
		}
	}
	
	void OnApplicationPause(bool pause)
	{
		// Only pausing tears down the view; on resume the controller closes the window.
		if (pause) {
			HideWebView ();
		}
	}
	
	#endregion
	
}
