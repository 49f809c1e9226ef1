// Stand-in for the game's own server; not its code. A plain HTTP server on 127.0.0.1, started by
// the tests: it hands out install IDs, records every request, and refuses every receipt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public sealed class GameServer : IDisposable
{
	readonly HttpListener m_Listener = new HttpListener();
	readonly List<(string page, Dictionary<string, string> fields)> m_Requests = new List<(string, Dictionary<string, string>)>();
	int m_LastInstallID;

	/// <summary>The server's address, on a free port of this machine.</summary>
	public readonly string Url;

	public GameServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		m_Listener.Prefixes.Add(Url);
		m_Listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	/// <summary>The form fields of each request made to this page, oldest first.</summary>
	public List<Dictionary<string, string>> Received(string page)
	{
		lock (m_Requests) return m_Requests.FindAll(r => r.page == page).ConvertAll(r => r.fields);
	}

	void Serve()
	{
		while (m_Listener.IsListening)
		{
			try { Answer(m_Listener.GetContext()); }
			catch (Exception) { } // the listener was closed, dropping the request in hand
		}
	}

	void Answer(HttpListenerContext context)
	{
		var fields = new Dictionary<string, string>();
		foreach (string pair in new StreamReader(context.Request.InputStream).ReadToEnd().Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split('=', 2);
			fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
		}
		string page = context.Request.Url.AbsolutePath.Trim('/'), reply = "OK";
		lock (m_Requests) m_Requests.Add((page, fields));
		if (page == "installid") reply = Interlocked.Increment(ref m_LastInstallID).ToString();
		else if (page == "validatereceipts") reply = string.Empty; // no receipt is ever valid
		else if (page == "iaptrans") { context.Response.StatusCode = 403; reply = "Receipt refused"; }
		using (var writer = new StreamWriter(context.Response.OutputStream)) writer.Write(reply);
	}

	public void Dispose() { m_Listener.Close(); }
}
