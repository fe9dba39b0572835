// Part of the stand-in for the Unity engine: UnityWebRequest and its handlers, carried to the host's transport (Engine.RegisterTransport).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
	/// <summary>
	/// Sending hands the URL and the form fields to the transport registered for the URL; its reply
	/// bytes go into the download handler. A transport that throws, or no transport, gives an
	/// error and no data.
	/// </summary>
	public class UnityWebRequest : IDisposable
	{
		private readonly IDictionary<string, string> formFields;

		private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		private UnityWebRequest(string url, string method, IDictionary<string, string> formFields, DownloadHandler downloadHandler) : this(url, method)
		{
			this.formFields = formFields;
			this.downloadHandler = downloadHandler;
		}

		public string url { get; set; }

		public string method { get; set; }

		/// <summary>Kept; the stand-in has no wire to chunk.</summary>
		public bool chunkedTransfer { get; set; } = true;

		/// <summary>Kept; the stand-in has no wire to negotiate.</summary>
		public bool useHttpContinue { get; set; } = true;

		public DownloadHandler downloadHandler { get; set; }

		public string error { get; private set; }

		public bool isDone { get; private set; }

		public bool isNetworkError
		{
			get { return this.error != null; }
		}

		public bool isHttpError
		{
			get { return false; }
		}

		public long responseCode { get; private set; }

		public ulong downloadedBytes { get; private set; }

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, "GET", null, new DownloadHandlerBuffer());
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest(uri, "POST", formData.fields, new DownloadHandlerBuffer());
		}

		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
		{
			return new UnityWebRequest(uri, "POST", formFields, new DownloadHandlerBuffer());
		}

		internal static UnityWebRequest GetTexture(string uri)
		{
			return new UnityWebRequest(uri, "GET", null, new DownloadHandlerTexture());
		}

		public void SetRequestHeader(string name, string value)
		{
			this.requestHeaders[name] = value;
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			byte[] reply = Engine.Fetch(this.url, this.formFields, out string fetchError);
			this.error = fetchError;
			this.responseCode = fetchError == null ? 200 : 0;
			this.downloadedBytes = reply == null ? 0UL : (ulong)reply.Length;
			this.downloadHandler?.Receive(reply, fetchError == null);
			this.isDone = true;
			return new UnityWebRequestAsyncOperation(this);
		}

		[Obsolete("Use SendWebRequest.")]
		public AsyncOperation Send()
		{
			return this.SendWebRequest();
		}

		public void Dispose()
		{
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest request)
		{
			this.webRequest = request;
			this.isDone = request.isDone;
		}

		public UnityWebRequest webRequest { get; }
	}

	public class DownloadHandler
	{
		private byte[] received;

		public byte[] data
		{
			get { return this.received; }
		}

		public string text
		{
			get { return this.received == null ? null : Encoding.UTF8.GetString(this.received); }
		}

		internal virtual void Receive(byte[] bytes, bool success)
		{
			this.received = bytes;
		}
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}

	/// <summary>Nothing decodes pictures here: a reply gives a blank texture.</summary>
	public sealed class DownloadHandlerTexture : DownloadHandler
	{
		public Texture2D texture { get; private set; }

		internal override void Receive(byte[] bytes, bool success)
		{
			base.Receive(bytes, success);
			this.texture = success ? new Texture2D(2, 2) : null;
		}

		public static Texture2D GetContent(UnityWebRequest www)
		{
			return ((DownloadHandlerTexture)www.downloadHandler).texture;
		}
	}

	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string uri)
		{
			return UnityWebRequest.GetTexture(uri);
		}

		public static UnityWebRequest GetTexture(string uri, bool nonReadable)
		{
			return UnityWebRequest.GetTexture(uri);
		}
	}
}
