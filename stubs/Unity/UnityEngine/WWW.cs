// Stand-in for UnityEngine.WWW: a GET or POST over HttpClient (file:// read from disk), finished by the Player on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

		internal Task task;
		internal bool done;
		byte[] data;
		string fault;

		public readonly string url;
		public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

		public WWW(string url, byte[] postData = null, Dictionary<string, string> headers = null)
		{
			this.url = url;
			task = Task.Run(() => Fetch(postData, headers));
			Player.downloads.Add(this);
		}

		void Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					data = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				// Requests to HouseAdsServer.Host never reach the network; HouseAdsServer.Answer
				// supplies their bytes.
				if (uri.Host == HouseAdsServer.Host) { data = HouseAdsServer.Answer(uri); return; }
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
						{
							req.Content.Headers.Remove(h.Key);
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
				HttpResponseMessage res = client.Send(req);
				data = res.Content.ReadAsByteArrayAsync().Result;
				foreach (KeyValuePair<string, IEnumerable<string>> h in res.Headers)
					responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				foreach (KeyValuePair<string, IEnumerable<string>> h in res.Content.Headers)
					responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				if (!res.IsSuccessStatusCode)
					fault = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				fault = (e.InnerException ?? e).Message;
			}
		}

		public bool isDone
		{
			get { return done; }
		}

		public string error
		{
			get { return done ? fault : null; }
		}

		public byte[] bytes
		{
			get { return done && data != null ? data : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
		}

		public Texture2D texture
		{
			// Takes only the width and height from a PNG header and loads no pixels, whereas Unity
			// decodes the image.
			get
			{
				byte[] b = bytes;
				bool png = b.Length > 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
				return png ? new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]) : new Texture2D(8, 8);
			}
		}

		/// <summary>
		/// Leaves the texture unchanged; Unity replaces its contents with the downloaded image.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D tex)
		{
		}

		public void Dispose()
		{
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		public static string UnEscapeURL(string s)
		{
			return WebUtility.UrlDecode(s);
		}
	}
}
