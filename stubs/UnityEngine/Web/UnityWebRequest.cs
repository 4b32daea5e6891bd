// Stand-in for the Unity engine: UnityWebRequest, real HTTP through HttpClient, its results published on the main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		/// <summary>How long a request with timeout 0 may take at most, so that a run never hangs.</summary>
		const int kDefaultTimeoutSeconds = 30;
		static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { AutomaticDecompression = DecompressionMethods.All, ConnectTimeout = TimeSpan.FromSeconds(15) }) { Timeout = Timeout.InfiniteTimeSpan };

		/// <summary>What the worker found; handed over whole, then published by the main thread.</summary>
		sealed class Outcome
		{
			public long code;
			public string reason, error;
			public byte[] body;
			public Dictionary<string, string> headers;
		}

		readonly List<KeyValuePair<string, string>> m_RequestHeaders = new List<KeyValuePair<string, string>>();
		volatile Outcome m_Outcome;
		volatile bool m_Aborted;
		CancellationTokenSource m_Cancel;
		UnityWebRequestAsyncOperation m_Operation;
		Dictionary<string, string> m_ResponseHeaders;
		int m_MainThread;
		bool m_Sent, m_Done, m_Disposed;
		internal string m_ReasonPhrase;

		public UnityWebRequest() : this(null, "GET", null, null) { }
		public UnityWebRequest(string url) : this(url, "GET", null, null) { }
		public UnityWebRequest(string url, string method) : this(url, method, null, null) { }
		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }
		public string method { get; set; }
		/// <summary>Seconds after which the request is given up; 0 means none (the stand-in still stops at 30 s).</summary>
		public int timeout { get; set; }
		public bool chunkedTransfer { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }

		public bool isDone { get { Publish(); return m_Done; } }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get { return responseCode >= 400; } }
		public string error { get; private set; }
		public long responseCode { get; private set; }
		public ulong downloadedBytes { get; private set; }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null); }

		public static UnityWebRequest Post(string uri, string postData)
		{
			byte[] body = Encoding.UTF8.GetBytes(HttpUtility.UrlEncode(postData ?? ""));
			return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(body) { contentType = "application/x-www-form-urlencoded" });
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			var request = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
			foreach (KeyValuePair<string, string> h in formData.headers)
			{
				if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) request.uploadHandler.contentType = h.Value;
				else request.SetRequestHeader(h.Key, h.Value);
			}
			return request;
		}

		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
		{
			string body = string.Join("&", formFields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value ?? "")));
			return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(body)) { contentType = "application/x-www-form-urlencoded" });
		}

		public void SetRequestHeader(string name, string value)
		{
			if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
			if (value == null) throw new ArgumentException("Cannot set a Request header with a null");
			m_RequestHeaders.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
			m_RequestHeaders.Add(new KeyValuePair<string, string>(name, value));
		}


		/// <summary>Starts the request on a worker; the returned operation completes on the main thread once the answer is in.</summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_Disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
			if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; its properties cannot be modified");
			m_Sent = true;
			m_MainThread = Thread.CurrentThread.ManagedThreadId;
			m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
			HttpRequestMessage message;
			try { message = BuildMessage(); }
			catch (Exception e)
			{
				m_Outcome = new Outcome { error = e is UriFormatException || url == null ? "Malformed URL" : e.Message };
				StandInPump.Poll(() => { Publish(); return m_Done || m_Disposed; });
				return m_Operation;
			}
			m_Cancel = new CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : kDefaultTimeoutSeconds));
			CancellationToken token = m_Cancel.Token;
			Task.Run(async () => m_Outcome = await Fetch(message, token));
			StandInPump.Poll(() => { Publish(); return m_Done || m_Disposed; });
			return m_Operation;
		}

		[Obsolete("Use SendWebRequest.")]
		public AsyncOperation Send() { return SendWebRequest(); }

		public void Abort()
		{
			if (!m_Sent || m_Done || m_Disposed) return;
			m_Aborted = true;
			m_Cancel?.Cancel();
			Apply(new Outcome { error = "Request aborted" });
		}

		public void Dispose()
		{
			if (m_Disposed) return;
			Abort();
			m_Disposed = true;
			downloadHandler?.Dispose();
			uploadHandler?.Dispose();
		}

		HttpRequestMessage BuildMessage()
		{
			var uri = new Uri(url, UriKind.Absolute);
			// Unity's request also serves file URLs. Here any other scheme throws, and
			// SendWebRequest reports this exception's message as a network error. A null or
			// relative URL gives Malformed URL instead.
			if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) throw new ArgumentException("Only http and https are served.");
			var message = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? "GET" : method), uri);
			string contentType = null;
			foreach (KeyValuePair<string, string> h in m_RequestHeaders)
				if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
			if (uploadHandler != null)
			{
				message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
				message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? uploadHandler.contentType ?? "application/octet-stream");
			}
			foreach (KeyValuePair<string, string> h in m_RequestHeaders)
			{
				if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
				if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value)) message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			if (chunkedTransfer && message.Content != null) message.Headers.TransferEncodingChunked = true;
			return message;
		}

		/// <summary>Runs on the worker: sends the request and gathers the whole answer, or the reason it failed.</summary>
		async Task<Outcome> Fetch(HttpRequestMessage message, CancellationToken token)
		{
			var outcome = new Outcome();
			try
			{
				using (message)
				using (HttpResponseMessage response = await s_Client.SendAsync(message, HttpCompletionOption.ResponseContentRead, token).ConfigureAwait(false))
				{
					outcome.code = (long)response.StatusCode;
					outcome.reason = string.IsNullOrEmpty(response.ReasonPhrase) ? ReasonOf(response.StatusCode) : response.ReasonPhrase;
					outcome.body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
					outcome.headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers.Concat(response.Content.Headers))
						outcome.headers[h.Key] = string.Join(", ", h.Value);
				}
			}
			catch (OperationCanceledException) { outcome = new Outcome { error = m_Aborted ? "Request aborted" : "Request timeout" }; }
			catch (Exception e) { outcome = new Outcome { error = Describe(e) }; }
			return outcome;
		}

		static string Describe(Exception e)
		{
			for (Exception inner = e; inner != null; inner = inner.InnerException)
			{
				if (inner is AuthenticationException) return "Unable to complete SSL connection";
				if (inner is SocketException se)
				{
					switch (se.SocketErrorCode)
					{
						case SocketError.HostNotFound: case SocketError.TryAgain: case SocketError.NoData: return "Cannot resolve destination host";
						case SocketError.ConnectionRefused: case SocketError.NetworkUnreachable: case SocketError.HostUnreachable: case SocketError.TimedOut: return "Cannot connect to destination host";
					}
				}
			}
			return e.InnerException?.Message ?? e.Message;
		}

		static string ReasonOf(HttpStatusCode code)
		{
			string name = code.ToString();
			var sb = new StringBuilder();
			foreach (char c in name)
			{
				if (char.IsUpper(c) && sb.Length > 0) sb.Append(' ');
				sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>Moves a finished worker result into the public state; only ever on the thread that sent the request.</summary>
		internal void Publish()
		{
			// In Unity the engine completes a request by itself. Here the worker's result becomes
			// visible only when this runs on the sending thread: through isDone, the operation's
			// isDone or progress, or the callback given to StandInPump.Poll. Until then
			// responseCode, error and downloadHandler keep their unfinished values, and reads from
			// another thread never publish.
			if (!m_Sent || m_Done || m_Disposed || Thread.CurrentThread.ManagedThreadId != m_MainThread) return;
			Outcome outcome = m_Outcome;
			if (outcome != null) Apply(outcome);
		}

		void Apply(Outcome outcome)
		{
			m_Done = true;
			if (!m_Aborted) m_Cancel?.Dispose();
			if (outcome.error != null && outcome.headers == null)
			{
				isNetworkError = true;
				error = outcome.error;
				responseCode = 0;
			}
			else
			{
				responseCode = outcome.code;
				m_ReasonPhrase = outcome.reason;
				m_ResponseHeaders = outcome.headers;
				downloadedBytes = (ulong)(outcome.body?.Length ?? 0);
				if (outcome.code >= 400) error = "HTTP/1.1 " + outcome.code + " " + outcome.reason;
				string type;
				outcome.headers.TryGetValue("Content-Type", out type);
				downloadHandler?.Receive(outcome.body ?? new byte[0], type);
			}
			// Upload progress goes from 0 straight to 1 when the request ends, whether it
			// succeeded, failed or was aborted. Unity advances it as the body is sent.
			if (uploadHandler != null) uploadHandler.m_Progress = 1f;
			m_Operation.Complete();
		}
	}

	/// <summary>What SendWebRequest returns: yield it to wait for the request.</summary>
	public sealed class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
		public new bool isDone { get { webRequest.Publish(); return m_Done; } }
		public new float progress { get { webRequest.Publish(); return m_Progress; } }
	}

	public class DownloadHandler : IDisposable
	{
		[NonSerialized] byte[] m_Data;
		[NonSerialized] string m_ContentType;
		internal DownloadHandler() { }

		public bool isDone { get; private set; }
		public byte[] data { get { return m_Data; } }
		public string text
		{
			get
			{
				if (m_Data == null) return null;
				Encoding encoding = Encoding.UTF8;
				try
				{
					string charset = m_ContentType == null ? null : MediaTypeHeaderValue.Parse(m_ContentType).CharSet;
					if (!string.IsNullOrEmpty(charset)) encoding = Encoding.GetEncoding(charset.Trim('"'));
				}
				catch (Exception) { }
				return encoding.GetString(m_Data);
			}
		}

		internal void Receive(byte[] bytes, string contentType)
		{
			m_Data = bytes;
			m_ContentType = contentType;
			isDone = true;
		}

		public virtual void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	public class UploadHandler : IDisposable
	{
		[NonSerialized] internal byte[] m_Data;
		[NonSerialized] internal float m_Progress;
		internal UploadHandler() { }

		public byte[] data { get { return m_Data; } }
		public string contentType { get; set; }
		public float progress { get { return m_Progress; } }
		public virtual void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_Data = data; }
	}
}
