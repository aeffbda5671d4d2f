// Stand-in for the Unity engine's networking: WWW, UnityWebRequest and its download handlers, Hash128, AssetBundle (a bundle is a prefab JSON).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;

namespace UnityEngine {
	/// <summary>
	/// One HTTP exchange, done when it is made (no wall clock: runs repeat exactly). A host listed
	/// in UNITY_WEB_HOSTS is reached at the address given there, path and query kept.
	/// </summary>
	internal class HttpExchange {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public byte[] data = new byte[0];
		public string error;
		public long responseCode;
		public Dictionary<string, string> headers;

		internal static string Route(string url) {
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) return url;
			// Host names are not case-sensitive.
			string target = Player.WebHosts.FirstOrDefault(h => string.Equals(h.Key, uri.Host, StringComparison.OrdinalIgnoreCase)).Value;
			return target == null ? url : target.TrimEnd('/') + uri.PathAndQuery;
		}

		public HttpExchange(string url, string method, Dictionary<string, string> requestHeaders) {
			if (!Player.InternetReachable) { error = "Cannot resolve destination host"; return; }
			try {
				var message = new HttpRequestMessage(new HttpMethod(method), Route(url));
				foreach (var h in requestHeaders ?? new Dictionary<string, string>()) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (var response = client.Send(message)) {
					responseCode = (long)response.StatusCode;
					data = response.Content.ReadAsByteArrayAsync().Result;
					headers = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key, h => string.Join(", ", h.Value));
					if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) {
				error = (e.InnerException ?? e).Message;
				if (string.IsNullOrEmpty(error)) error = "Request failed";
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable {
		readonly HttpExchange exchange;
		public WWW(string url) { this.url = url; exchange = new HttpExchange(url, "GET", null); }
		public string url { get; }
		public ThreadPriority threadPriority { get; set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1; } }
		public string error { get { return exchange.error; } }
		public byte[] bytes { get { return exchange.data; } }
		public string text { get { return Encoding.UTF8.GetString(exchange.data); } }
		public override bool keepWaiting { get { return false; } }
		public void Dispose() { }
	}

	public struct Hash128 {
		/// <summary>
		/// Discards its four values, unlike Unity's Hash128, which keeps them for comparison and
		/// caching.
		/// </summary>
		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { }
	}

	/// <summary>A downloaded bundle: its bytes are one prefab JSON, whose name is the asset's.</summary>
	public class AssetBundle : Object {
		internal JObject prefab;

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name, Type type) {
			if (prefab == null || (string)prefab["name"] != name) return null;
			var go = Serializer.BuildPrefab(prefab);
			return type.IsAssignableFrom(typeof(GameObject)) ? (Object)go : go.GetComponent(type);
		}
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}
}

namespace UnityEngine.Networking {
	public class DownloadHandler {
		internal byte[] bytes = new byte[0];
		public byte[] data { get { return bytes; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		internal virtual void Receive(byte[] data, string url) { bytes = data; }
	}
	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	public sealed class DownloadHandlerAssetBundle : DownloadHandler {
		AssetBundle bundle;
		/// <summary>
		/// Ignores the URL, hash and CRC, so nothing is cached and no CRC check is made, unlike
		/// Unity.
		/// </summary>
		public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { }
		public AssetBundle assetBundle { get { return bundle; } }
		internal override void Receive(byte[] data, string url) {
			base.Receive(data, url);
			try {
				var json = JObject.Parse(Encoding.UTF8.GetString(data));
				bundle = new AssetBundle { name = System.IO.Path.GetFileName(new Uri(url).AbsolutePath), prefab = json };
			}
			catch (Exception e) { Debug.LogError("The AssetBundle '" + url + "' can't be loaded: " + e.Message); }
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	public class UnityWebRequest : IDisposable {
		public const string kHttpVerbGET = "GET";
		readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
		HttpExchange exchange;

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() }; }

		public string url { get; set; }
		public string method { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }

		public UnityWebRequestAsyncOperation SendWebRequest() {
			exchange = new HttpExchange(url, method, requestHeaders);
			// The handler receives the body only when there is no error. Unity also fills it for
			// an HTTP error status such as 404.
			if (downloadHandler != null && exchange.error == null) downloadHandler.Receive(exchange.data, url);
			return new UnityWebRequestAsyncOperation { isDone = true };
		}
		public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

		public bool isDone { get { return exchange != null; } }
		public string error { get { return exchange != null ? exchange.error : null; } }
		public long responseCode { get { return exchange != null ? exchange.responseCode : 0; } }
		public float downloadProgress { get { return exchange != null ? 1 : 0; } }
		public ulong downloadedBytes { get { return exchange != null ? (ulong)exchange.data.Length : 0; } }
		public Dictionary<string, string> GetResponseHeaders() { return exchange != null ? exchange.headers : null; }
		public void Dispose() { }
	}
}
