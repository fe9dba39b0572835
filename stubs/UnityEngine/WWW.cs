// Part of the stand-in for the Unity engine: WWW and WWWForm, carried to the host's transport like UnityWebRequest.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();

		public void AddField(string fieldName, string value)
		{
			this.fields[fieldName] = value;
		}

		public void AddField(string fieldName, int i)
		{
			this.AddField(fieldName, i.ToString());
		}

		/// <summary>The url-encoded body.</summary>
		public byte[] data
		{
			get
			{
				List<string> pairs = new List<string>();
				foreach (KeyValuePair<string, string> pair in this.fields)
				{
					pairs.Add(WWW.EscapeURL(pair.Key) + "=" + WWW.EscapeURL(pair.Value ?? string.Empty));
				}
				return Encoding.UTF8.GetBytes(string.Join("&", pairs));
			}
		}

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	/// <summary>The request is answered when made; yielding it waits until it is done.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly byte[] reply;

		public WWW(string url) : this(url, (WWWForm)null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			this.reply = Engine.Fetch(url, form?.fields, out string fetchError);
			this.error = fetchError;
			this.isDone = true;
		}

		/// <summary>
		/// postData and headers are dropped here, so the request goes out with no form, while Unity
		/// posts the bytes with those headers.
		/// </summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, (WWWForm)null)
		{
		}

		public string url { get; }

		public bool isDone { get; }

		public string error { get; }

		public byte[] bytes
		{
			get { return this.reply ?? new byte[0]; }
		}

		public string text
		{
			get { return this.reply == null ? string.Empty : Encoding.UTF8.GetString(this.reply); }
		}

		/// <summary>
		/// Always a new blank 2×2 texture here, while Unity decodes the image in the reply.
		/// </summary>
		public Texture2D texture
		{
			get { return new Texture2D(2, 2); }
		}

		public override bool keepWaiting
		{
			get { return !this.isDone; }
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		public static string EscapeURL(string s, Encoding e)
		{
			return Uri.EscapeDataString(s).Replace("%20", "+");
		}

		public static string UnEscapeURL(string s)
		{
			return WebUtility.UrlDecode(s);
		}

		public void Dispose()
		{
		}
	}
}
