// Stands in for the Unity engine: WWW and WWWForm, real HTTP through HttpClient, finished at the end of a frame.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	/// <summary>
	/// Imitates WWW over HttpClient. Unlike Unity, a request finishes only inside Pump, progress
	/// jumps from 0 to 1, and assetBundle gives an empty bundle whatever the bytes are.
	/// </summary>
	public sealed class WWW : IDisposable {
		static readonly HttpClient s_http = new HttpClient();
		internal static readonly List<WWW> s_pending = new List<WWW>();
		readonly Task<(byte[], string)> m_task;
		readonly Stopwatch m_clock = Stopwatch.StartNew();
		AssetBundle m_bundle;

		public WWW(string url) : this(url, null) {}
		public WWW(string url, WWWForm form) {
			this.url = url;
			m_task = Fetch(url, form == null ? null : new FormUrlEncodedContent(form.m_fields));
			s_pending.Add(this);
		}
		/// <summary>
		/// Unlike Unity, version and crc are ignored and nothing is cached.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url);
		static async Task<(byte[], string)> Fetch(string url, HttpContent body) {
			try {
				using HttpResponseMessage r = body == null ? await s_http.GetAsync(url) : await s_http.PostAsync(url, body);
				byte[] b = await r.Content.ReadAsByteArrayAsync();
				return (b, r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
			} catch (Exception e) { return (null, e.Message); }
		}
		// A frame waits up to 3 s (real time, over the request's life) for a reply, so loopback replies land in the frame that asked.
		internal static void Pump() {
			foreach (WWW w in s_pending.ToArray()) {
				int left = 3000 - (int)w.m_clock.ElapsedMilliseconds;
				if (!w.m_task.IsCompleted && left > 0) w.m_task.Wait(left);
				if (!w.m_task.IsCompleted) continue;
				(w.bytes, w.error) = w.m_task.Result;
				w.isDone = true;
				s_pending.Remove(w);
			}
		}
		public string url { get; }
		public bool isDone { get; private set; }
		public float progress => isDone ? 1 : 0;
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
		public AssetBundle assetBundle => isDone && error == null ? m_bundle ??= new AssetBundle { name = url } : null;
		public void Dispose() => s_pending.Remove(this);
	}

	public sealed class WWWForm {
		internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}
}
