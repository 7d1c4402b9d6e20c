// Stands in for the Unity engine: WWW and WWWForm doing real HTTP (synchronously) to hosts mapped to this machine by WWW.HostMap.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		public static Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public string url { get; private set; }
		/// <summary>
		/// Unity's isDone stays false and progress below 1 while a download runs; here both are
		/// fixed at done because the constructor has already finished the request.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public float uploadProgress { get { return 1f; } }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		public Dictionary<string, string> responseHeaders { get; private set; }
		public Texture2D texture { get { var t = new Texture2D(2, 2) { name = url }; t.LoadImage(bytes); return t; } }
		public Texture2D textureNonReadable { get { return texture; } }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			bytes = new byte[0];
			responseHeaders = new Dictionary<string, string>();
			try { Send(postData, headers); }
			catch (Exception e) { error = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}

		void Send(byte[] postData, Dictionary<string, string> headers)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https")) { error = "unsupported URL"; return; }
			string mapped;
			// Unity resolves any host by DNS; this stub reaches only hosts listed in HostMap and
			// reports the rest as an error without sending anything.
			if (!HostMap.TryGetValue(uri.Host, out mapped)) { error = "Cannot resolve destination host (not mapped): " + uri.Host; return; }
			// An https URL goes out as plain http to the mapped address, with the URL's own host
			// kept in the Host header, unlike Unity, which keeps the scheme.
			var target = new Uri("http://" + mapped + uri.PathAndQuery);
			var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
			if (postData != null) req.Content = new ByteArrayContent(postData);
			string contentType = "application/x-www-form-urlencoded";
			if (headers != null)
				foreach (var h in headers)
				{
					if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
					else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			if (req.Content != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
			req.Headers.Host = uri.Host;
			using (var resp = client.Send(req))
			{
				var ms = new MemoryStream();
				resp.Content.ReadAsStream().CopyTo(ms);
				bytes = ms.ToArray();
				responseHeaders["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
				foreach (var h in resp.Headers.Concat(resp.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex) { if (tex != null) tex.LoadImage(bytes); }
		public void Dispose() { }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}

	public class WWWForm
	{
		readonly List<(string name, byte[] value, string fileName, string mime)> fields = new List<(string, byte[], string, string)>();
		readonly string boundary = "----standin" + Guid.NewGuid().ToString("N");
		bool Multipart { get { return fields.Any(f => f.fileName != null); } }

		public void AddField(string fieldName, string value) { fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { fields.Add((fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream")); }

		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string> { { "Content-Type", Multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" } };
			}
		}
		public byte[] data
		{
			get
			{
				if (!Multipart)
					return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.name) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.value)))));
				var ms = new MemoryStream();
				Action<string> w = s => { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
				foreach (var f in fields)
				{
					w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"");
					if (f.fileName != null) w("; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mime);
					w("\r\n\r\n");
					ms.Write(f.value, 0, f.value.Length);
					w("\r\n");
				}
				w("--" + boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}
}

namespace UnityEngine
{
	// Unity's Ping takes a dotted IPv4 address, and one to a host name or URL never ends; here it reaches nothing:
	// a dotted address ends at once, answering only for this machine.
	public sealed class Ping
	{
		public Ping(string address)
		{
			IPAddress parsed;
			ip = address;
			isDone = IPAddress.TryParse(address ?? "", out parsed) && parsed.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && address.Split('.').Length == 4;
			time = isDone && address.StartsWith("127.") ? 0 : -1;
		}
		public string ip { get; private set; }
		public bool isDone { get; private set; }
		public int time { get; private set; }
		public void DestroyPing() { }
	}
}
