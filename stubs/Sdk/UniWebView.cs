// Stand-in for the UniWebView plugin (UniWebView, UniWebViewMessage, UniWebViewEdgeInsets,
// UniWebViewOrientation, UniWebViewHelper). The plugin shows pages only on phones; on a desktop
// player, as here, the web view keeps its settings and loads and shows nothing, and no event
// fires.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewOrientation
{
	Portrait,
	LandScape,
}

public struct UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
	{
		this.top = top;
		this.left = left;
		this.bottom = bottom;
		this.right = right;
	}
}

/// <summary>
/// A "uniwebview://path?key=value" message that a page sends to the game.
/// </summary>
public class UniWebViewMessage
{
	public string rawMessage;
	public string scheme;
	public string path;
	public Dictionary<string, string> args = new Dictionary<string, string>();
}

public static class UniWebViewHelper
{
	/// <summary>
	/// The screen height in the web view's units (points); a desktop player has one pixel a point.
	/// </summary>
	public static int screenHeight
	{
		get { return Screen.height; }
	}
}

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
	public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);

	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;
	public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation;

	public string url;

	readonly List<string> m_url_schemes = new List<string>();
	bool m_show_spinner_when_loading = true;
	bool m_shown;

	public void AddUrlScheme(string scheme)
	{
		if (!m_url_schemes.Contains(scheme))
		{
			m_url_schemes.Add(scheme);
		}
	}

	public void SetShowSpinnerWhenLoading(bool show)
	{
		m_show_spinner_when_loading = show;
	}

	/// <summary>
	/// Loads url; a desktop player has no web view, so nothing loads.
	/// </summary>
	public void Load()
	{
	}

	public void Show()
	{
		m_shown = true;
	}

	public void Hide()
	{
		m_shown = false;
	}

	/// <summary>
	/// Runs script in the page; with no page, nothing runs.
	/// </summary>
	public void EvaluatingJavaScript(string javaScript)
	{
	}
}
