// Stand-in for Unity's engine API (UnityEngine): WWW. file:// addresses read the file; http(s) reaches
// only this machine (127.0.0.1 / localhost), through HttpClient; any other address completes at
// once with an error (there is no network here). A coroutine that yields a WWW waits until isDone.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_http = new HttpClient();

		readonly string m_url;
		Task<byte[]> m_task;
		byte[] m_bytes;
		string m_error;
		bool m_done;

		public WWW(string url)
		{
			m_url = url;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				Fail("Cannot connect to destination host");
				return;
			}
			if (uri.Scheme == "file")
			{
				try { m_bytes = File.ReadAllBytes(uri.LocalPath); }
				catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { m_error = "Couldn't open file " + uri.LocalPath; }
				m_done = true;
				return;
			}
			if ((uri.Scheme == "http" || uri.Scheme == "https") && (uri.IsLoopback || uri.Host == "localhost"))
			{
				m_task = Send(new HttpRequestMessage(HttpMethod.Get, uri));
				return;
			}
			Fail("Cannot resolve destination host");
		}

		static async Task<byte[]> Send(HttpRequestMessage request)
		{
			using (HttpResponseMessage response = await s_http.SendAsync(request).ConfigureAwait(false))
			{
				byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
				return body;
			}
		}

		void Fail(string error)
		{
			m_error = error;
			m_done = true;
		}

		void Collect()
		{
			if (m_done || m_task == null || !m_task.IsCompleted) return;
			if (m_task.IsFaulted) m_error = (m_task.Exception.InnerException ?? m_task.Exception).Message;
			else if (m_task.IsCanceled) m_error = "Request cancelled";
			else m_bytes = m_task.Result;
			m_done = true;
		}

		public string url { get { return m_url; } }
		public bool isDone { get { Collect(); return m_done; } }
		public override bool keepWaiting { get { return !isDone; } }

		/// null while loading and when it worked.
		public string error { get { Collect(); return m_error; } }

		public byte[] bytes { get { Collect(); return m_bytes ?? new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public void Dispose() { }

		public AssetBundle assetBundle { get { Collect(); return m_bytes != null ? AssetBundle.LoadFromMemory(m_bytes) : null; } }

		/// Form encoding (space as '+'), as Unity's WWW.EscapeURL does.
		public static string EscapeURL(string s) { return s == null ? null : System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s) { return s == null ? null : System.Web.HttpUtility.UrlDecode(s, Encoding.UTF8); }
	}
}
