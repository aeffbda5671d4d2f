// Stand-in for the Unity3dAzure StorageServices asset (an Azure blob-storage client): requests go to the account's blob endpoint, unsigned, since no storage account exists here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;

namespace Unity3dAzure.StorageServices {
	public enum Method { GET }

	public class StorageServiceClient {
		public StorageServiceClient(string account, string key) { this.account = account; }
		public string account { get; }
		/// <summary>The account's blob endpoint: https://&lt;account&gt;.blob.core.windows.net/.</summary>
		public string PrimaryEndpoint() { return "https://" + account + ".blob.core.windows.net/"; }
		public BlobService GetBlobService() { return new BlobService(); }
	}

	public class BlobService {
		internal BlobService() { }
	}

	public class StorageRequest {
		internal StorageRequest(UnityWebRequest request) { this.request = request; }
		public UnityWebRequest request { get; }
	}

	public static class Auth {
		/// <summary>
		/// A request for a resource of the client's account, with the given headers and a buffer for the
		/// answer. Nothing is signed: the key is never sent. A GET has no body, so contentLength goes unused.
		/// </summary>
		public static StorageRequest CreateAuthorizedStorageRequest(StorageServiceClient client, Method method, string resourcePath = "",
			Dictionary<string, string> queryParams = null, Dictionary<string, string> headers = null, int contentLength = 0) {
			string query = string.Join("&", (queryParams ?? new Dictionary<string, string>()).Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
			var request = new UnityWebRequest(UrlHelper.BuildQuery(client.PrimaryEndpoint(), query, resourcePath), method.ToString()) { downloadHandler = new DownloadHandlerBuffer() };
			foreach (var h in headers ?? new Dictionary<string, string>()) request.SetRequestHeader(h.Key, h.Value);
			return new StorageRequest(request);
		}
	}

	public static class UrlHelper {
		/// <summary>baseUrl joined to path with one '/', then "?query" when there is a query.</summary>
		public static string BuildQuery(string baseUrl, string query, string path) {
			string url = baseUrl.TrimEnd('/') + "/" + (path ?? "").TrimStart('/');
			return string.IsNullOrEmpty(query) ? url : url + "?" + query;
		}
	}
}
