// Stand-in for the game's web services: the backup/award server (POST /backup/save, /backup/load,
// /award/get, JSON bodies authenticated by Skey = Uid XOR 129) and the event service (GET /event/check,
// /event/link, /event/issue?user_data=...). Serves HTTP on 127.0.0.1 only.
// Usage: Server [port] [award=N] [event=on|off] [link=URL] [coupon=CODE]; defaults from the environment
// (GAME_SERVER_PORT, default 8090; GAME_AWARD, GAME_EVENT, GAME_EVENT_LINK, GAME_EVENT_COUPON).
// The operator sets the pending award later with GET /operator/award?amount=N.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class GameServer : IDisposable
{
	public int award;
	public bool eventOpen;
	public string link = string.Empty;
	public string coupon = string.Empty;
	public readonly Dictionary<string, string> backups = new Dictionary<string, string>();
	HttpListener listener = new HttpListener();

	public static void Main(string[] args)
	{
		Dictionary<string, string> set = args.Where(a => a.Contains('=')).ToDictionary(a => a.Substring(0, a.IndexOf('=')), a => a.Substring(a.IndexOf('=') + 1));
		string port = args.FirstOrDefault(a => !a.Contains('=')) ?? Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8090";
		GameServer server = Start(int.Parse(port));
		server.award = int.Parse(Setting(set, "award", "GAME_AWARD") ?? "0");
		server.eventOpen = Setting(set, "event", "GAME_EVENT") == "on";
		server.link = Setting(set, "link", "GAME_EVENT_LINK") ?? string.Empty;
		server.coupon = Setting(set, "coupon", "GAME_EVENT_COUPON") ?? string.Empty;
		Console.WriteLine("[server] listening on http://127.0.0.1:" + port + "/ (award " + server.award + ", event " + (server.eventOpen ? "on" : "off") + ")");
		System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
	}

	static string Setting(Dictionary<string, string> set, string name, string env)
	{
		string value;
		return set.TryGetValue(name, out value) ? value : Environment.GetEnvironmentVariable(env);
	}

	public static GameServer Start(int port)
	{
		GameServer server = new GameServer();
		server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.listener.Start();
		Task.Run(server.Serve);
		return server;
	}

	public void Dispose()
	{
		listener.Close();
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			string body = new System.IO.StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			int status = 200;
			string answer;
			lock (this)
				answer = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString, body, ref status);
			Console.WriteLine("[server] " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + status + " " + (answer.Length > 100 ? answer.Substring(0, 100) + "..." : answer));
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			context.Response.StatusCode = status;
			context.Response.ContentType = answer.StartsWith("{") ? "application/json" : "text/plain";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	string Answer(string path, System.Collections.Specialized.NameValueCollection query, string body, ref int status)
	{
		try
		{
			switch (path)
			{
			case "/backup/save":
				{
					JsonElement request = JsonDocument.Parse(body).RootElement;
					string uid = Authorized(request.GetProperty("UserAuth"));
					if (uid == null)
						return Failed("Authentication failed.");
					backups[uid] = request.GetProperty("Data").GetString();
					return JsonSerializer.Serialize(new { IsSucceed = true });
				}
			case "/backup/load":
				{
					string uid = Authorized(JsonDocument.Parse(body).RootElement);
					if (uid == null)
						return Failed("Authentication failed.");
					string data;
					if (!backups.TryGetValue(uid, out data))
						return Failed("No saved data for this device.");
					return JsonSerializer.Serialize(new { IsSucceed = true, Data = data });
				}
			case "/award/get":
				{
					if (Authorized(JsonDocument.Parse(body).RootElement) == null)
					{
						status = 403;
						return "Authentication failed.";
					}
					int amount = award;
					award = 0;
					return amount.ToString();
				}
			case "/operator/award":
				award = int.Parse(query["amount"]);
				return award.ToString();
			case "/event/check":
				return JsonSerializer.Serialize(new Dictionary<string, object> { { "event", eventOpen } });
			case "/event/link":
				return JsonSerializer.Serialize(new Dictionary<string, object> { { "link", link != string.Empty }, { "url", link } });
			case "/event/issue":
				{
					JsonElement request = JsonDocument.Parse(Convert.FromBase64String(query["user_data"].Replace(' ', '+'))).RootElement;
					string userCode = request.GetProperty("user_code").GetString();
					if (request.GetProperty("sign").GetString() != Convert.ToBase64String(Encoding.UTF8.GetBytes(Md5(userCode))))
						return JsonSerializer.Serialize(new { error = "bad sign" });
					if (!eventOpen || coupon == string.Empty)
						return JsonSerializer.Serialize(new { error = "no coupon" });
					return JsonSerializer.Serialize(new { coupon = coupon });
				}
			}
			status = 404;
			return "Not found";
		}
		catch (Exception e)
		{
			status = 400;
			return e.Message;
		}
	}

	static string Failed(string message)
	{
		return JsonSerializer.Serialize(new { IsSucceed = false, ErrorMsg = message });
	}

	// the Uid when Skey is the Uid XOR 129, else null
	static string Authorized(JsonElement auth)
	{
		string uid = auth.GetProperty("Uid").GetString();
		string key = new string(uid.Select(c => (char)(c ^ 129)).ToArray());
		return auth.GetProperty("Skey").GetString() == key ? uid : null;
	}

	static string Md5(string input)
	{
		return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
	}
}
