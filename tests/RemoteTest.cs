using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// A test with its own web server on 127.0.0.1: every host the code names is routed to it, and the
/// remote settings come from a file the test writes. The server and the installed apps end with the test.
/// </summary>
public abstract class RemoteTest : GameTest, IDisposable {
	static readonly string[] hosts = { "u.kidsapps.example", "promostore0.blob.core.windows.net", "promostorage.blob.core.windows.net", "your_azure_account_name.blob.core.windows.net" };
	readonly HttpListener listener = new HttpListener();
	readonly string url;
	/// <summary>Served files by path; any other path answers 404.</summary>
	protected readonly Dictionary<string, string> files = new Dictionary<string, string>();
	protected readonly List<string> asked = new List<string>();
	protected string RemoteSettingsFile { get { return Path.Combine(dataDir, "remote.json"); } }

	protected RemoteTest() {
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(url);
		listener.Start();
		Task.Run(Serve);
		Connect();
	}

	void Serve() {
		while (listener.IsListening) {
			HttpListenerContext context;
			try { context = listener.GetContext(); } catch (Exception) { return; }
			string body;
			lock (files) {
				asked.Add(context.Request.Url.AbsolutePath);
				files.TryGetValue(context.Request.Url.AbsolutePath, out body);
			}
			context.Response.StatusCode = body != null ? 200 : 404;
			var bytes = System.Text.Encoding.UTF8.GetBytes(body ?? "");
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	/// <summary>Points the engine at the server and the remote settings file; a Restart needs it again.</summary>
	protected void Connect() {
		Player.WebHosts = hosts.ToDictionary(h => h, h => url);
		Player.RemoteSettingsFile = RemoteSettingsFile;
	}

	protected void Remote(string json) {
		Directory.CreateDirectory(dataDir);
		File.WriteAllText(RemoteSettingsFile, json.Replace('\'', '"'));
	}
	protected void Serve(string path, string json) { lock (files) files[path] = json.Replace('\'', '"'); }
	protected int Asked(string path) { lock (files) return asked.Count(p => p == path); }
	protected static void Installed(string apps) { Environment.SetEnvironmentVariable("UNITY_INSTALLED_APPS", apps); }
	protected static GameObject Find(string path) { return GameObject.Find(path); }
	protected static void Tap(string path) {
		Xunit.Assert.NotNull(GameObject.Find(path));
		Player.Tap(GameObject.Find(path));
		Player.Frame();
	}

	void IDisposable.Dispose() {
		listener.Stop();
		listener.Close();
		Installed(null);
		Dispose();
	}
}
