// Stand-in for Unity's WWW: a real HTTP GET (System.Net.Http, which honours the http_proxy variable).
// The first look at isDone waits for the answer, so a run sees it on the same frame every time.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		readonly object m_Lock = new object();
		volatile bool m_Done;
		string m_Error;
		byte[] m_Bytes = new byte[0];
		long m_Read, m_Length = -1;
		readonly Task m_Task;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			m_Task = Task.Run(() => Get());
		}

		async Task Get()
		{
			try
			{
				using (HttpResponseMessage res = await s_Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
				{
					m_Length = res.Content.Headers.ContentLength ?? -1;
					var ms = new MemoryStream();
					using (Stream s = await res.Content.ReadAsStreamAsync(m_Cancel.Token))
					{
						byte[] buf = new byte[81920];
						int n;
						while ((n = await s.ReadAsync(buf, 0, buf.Length, m_Cancel.Token)) > 0)
						{
							ms.Write(buf, 0, n);
							Interlocked.Add(ref m_Read, n);
						}
					}
					lock (m_Lock)
					{
						m_Bytes = ms.ToArray();
						if (!res.IsSuccessStatusCode) m_Error = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
			}
			catch (OperationCanceledException)
			{
				lock (m_Lock) m_Error = "Aborted";
			}
			catch (Exception e)
			{
				Exception inner = e.InnerException ?? e;
				lock (m_Lock) m_Error = inner.Message;
			}
			m_Done = true;
		}

		/// <summary>
		/// Unity's isDone never blocks; here each unfinished read waits up to 30 seconds, gives
		/// false on timeout, and the next read waits again.
		/// </summary>
		public bool isDone { get { if (!m_Done) m_Task.Wait(TimeSpan.FromSeconds(30)); return m_Done; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { if (!m_Done) return null; lock (m_Lock) return m_Error; } }
		public byte[] bytes { get { if (!m_Done) return new byte[0]; lock (m_Lock) return m_Bytes; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public float progress
		{
			get
			{
				if (m_Done) return 1f;
				long len = m_Length;
				return len > 0 ? Math.Min(0.99f, (float)Interlocked.Read(ref m_Read) / len) : 0f;
			}
		}

		public void Dispose()
		{
			if (!m_Done) m_Cancel.Cancel();
		}
	}
}
