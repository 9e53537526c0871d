// Stands in for the game's servers on loopback: the game, gate and chat TCP servers and the web HTTP endpoint.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public partial class GameServerStub
{
	public const string Host = "127.0.0.1";

	// Settings: the app-version checks report a newer version; a non-null message closes the server for maintenance.
	public bool NewerVersion;
	public string MaintenanceMessage;
	// What a new account starts with.
	public int StartGold = 10000, StartLuby = 100, StartHearts = 10, StartTickets = Common.DUNGEON_TICKET_MAX;
	// Seconds until a new account's next ticket when it starts under the cap.
	public int StartTicketWait = (int)Common.DUNGEON_TICKET_COOLTIME;
	// Keep-alive pings received.
	public int Pings;
	// Heroes and items a new account gets besides the starter team and items: { table id, exp, enchant } each.
	public List<int[]> StartHeroes = new List<int[]>(), StartItems = new List<int[]>();
	// Seconds between chat lines from other users (0: none).
	public int ChatInterval = 30;
	// Every chat line said, in order.
	public readonly List<string> ChatLines = new List<string>();
	// Coupon codes and what each grants once per account.
	public Dictionary<string, int[]> Coupons = new Dictionary<string, int[]>(StringComparer.OrdinalIgnoreCase)
	{
		{ "WELCOME", new[] { 100, 5000, 5 } },	// luby, gold, tickets
		{ "GOLD10K", new[] { 0, 10000, 0 } },
	};

	public int GamePort { get; private set; }
	public int WebPort { get; private set; }
	public int GatePort { get; private set; }
	public int MsgPort { get; private set; }
	public string WebUrl { get { return "http://" + Host + ":" + WebPort + "/"; } }

	TcpListener m_game, m_gate, m_msg;
	HttpListener m_web;
	System.Threading.Timer m_chatTimer;
	readonly List<ServerSession> m_sessions = new List<ServerSession>();
	readonly Random m_random = new Random();
	readonly HashSet<string> m_receipts = new HashSet<string>();	// order ids already checked
	readonly List<string> m_paid = new List<string>();				// cash products paid and not yet bought

	// Port 0 takes a free one; the gate and chat servers always do.
	public void Start(int gamePort, int webPort)
	{
		m_game = Listen(gamePort, ServerSession.eKind.Game);
		m_gate = Listen(0, ServerSession.eKind.Gate);
		m_msg = Listen(0, ServerSession.eKind.Msg);
		GamePort = ((IPEndPoint)m_game.LocalEndpoint).Port;
		GatePort = ((IPEndPoint)m_gate.LocalEndpoint).Port;
		MsgPort = ((IPEndPoint)m_msg.LocalEndpoint).Port;

		if (webPort == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			webPort = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		WebPort = webPort;
		m_web = new HttpListener();
		m_web.Prefixes.Add(WebUrl);
		m_web.Start();
		new Thread(WebLoop) { IsBackground = true, Name = "web stand-in" }.Start();

		if (ChatInterval > 0)
			m_chatTimer = new System.Threading.Timer(delegate { lock (this) ChatFromOthers(); }, null, ChatInterval * 1000, ChatInterval * 1000);
	}

	public void Stop()
	{
		if (m_chatTimer != null) m_chatTimer.Dispose();
		m_game.Stop(); m_gate.Stop(); m_msg.Stop();
		m_web.Close();
		lock (this)
		{
			foreach (ServerSession s in m_sessions.ToArray())
				s.Close();
		}
	}

	TcpListener Listen(int port, ServerSession.eKind kind)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(delegate ()
		{
			try
			{
				while (true)
				{
					ServerSession s = new ServerSession(this, listener.AcceptTcpClient(), kind);
					lock (this) m_sessions.Add(s);
					new Thread(s.Run) { IsBackground = true }.Start();
				}
			}
			catch (Exception) { }
		}) { IsBackground = true, Name = kind + " stand-in" }.Start();
		return listener;
	}

	internal void Closed(ServerSession s)
	{
		lock (this) m_sessions.Remove(s);
	}

	// Called by a session for each frame it receives, decrypted.
	internal void Dispatch(ServerSession s, NetPacket pak)
	{
		lock (this)
		{
			if (s.m_kind == ServerSession.eKind.Game) Game(s, pak);
			else if (s.m_kind == ServerSession.eKind.Gate) Gate(s, pak);
			else Msg(s, pak);
		}
	}

	#region web
	// The key is the client's own; a subclass is the way to its protected constant.
	class WebKey : WebPacketStream { public const string Key = m_Key; }

	void WebLoop()
	{
		while (m_web.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = m_web.GetContext(); }
			catch (Exception) { return; }
			string body = new StreamReader(ctx.Request.InputStream).ReadToEnd(), reply;
			lock (this) reply = Web(FormField(body, "pak"));
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(reply);
			ctx.Response.ContentType = "text/plain";
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}

	// A form field from a url-encoded or multipart body.
	static string FormField(string body, string name)
	{
		int i = body.IndexOf("name=\"" + name + "\"");
		if (i >= 0)
		{
			int start = body.IndexOf("\r\n\r\n", i) + 4;
			return body.Substring(start, body.IndexOf("\r\n--", start) - start);
		}
		foreach (string pair in body.Split('&'))
			if (pair.StartsWith(name + "="))
				return Uri.UnescapeDataString(pair.Substring(name.Length + 1).Replace('+', ' '));
		return string.Empty;
	}

	// Request: md5 hex + base64 of the XORed JSON, its id the enum name. Reply: base64 of the XORed JSON, its id the number.
	string Web(string data)
	{
		WebPacket req = new WebPacket();
		req.SetData(data.Length > 32 ? data.Substring(32) : string.Empty);
		WebProtocol.eWeb id;
		try
		{
			req.Decode(WebKey.Key);
			req.Deserialize();
			if (!Enum.TryParse(req.GetString("id"), out id))
				id = (WebProtocol.eWeb)(-1);
		}
		catch (Exception)
		{
			id = (WebProtocol.eWeb)(-1);
		}
		// The reply's id is the request's plus one.
		WebPacket ack = new WebPacket(((int)id + 1).ToString());
		switch (id)
		{
			case WebProtocol.eWeb.WEB_APPVERSIONCHECK_REQ:
			case WebProtocol.eWeb.WEB_IOS_APPVERSIONCHECK_REQ:
				uint version = id == WebProtocol.eWeb.WEB_APPVERSIONCHECK_REQ ? AppDef.ANDROID_STORE_VERSION : AppDef.IOS_STORE_VERSION;
				ack.Push("clientVersion", (version + (NewerVersion ? 1 : 0)).ToString());
				break;
			case WebProtocol.eWeb.WEB_SERVERCHECK_REQ:
			case WebProtocol.eWeb.WEB_IOS_SERVERCHECK_REQ:
				ack.Push("enable", MaintenanceMessage == null ? "1" : "0");
				ack.Push("msg", MaintenanceMessage ?? string.Empty);
				break;
			case WebProtocol.eWeb.WEB_VERITY_GOOGLE_REQ:
			case WebProtocol.eWeb.WEB_VERITY_APPLE_REQ:
				{
					// A store receipt passes once, for a cash product; the purchase request that follows is then paid.
					bool apple = id == WebProtocol.eWeb.WEB_VERITY_APPLE_REQ;
					string text = req.GetString(apple ? "receipt" : "jsonData"), product = string.Empty;
					WebPacket receipt = new WebPacket();
					bool verify = false;
					try
					{
						receipt.SetData(apple && req.GetString("isBase64") == "1" ? System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(text)) : text);
						receipt.Deserialize();
						product = receipt.GetString("productId");
						TableShop.Param row = Tables.m_tableShop.FindProduct(product);
						verify = receipt.GetInt("purchaseState") == 0 && (!apple || req.GetString("productName") == product)
								&& row != null && row.PriceType == eShopPriceType.ShopPriceType_Cash && m_receipts.Add(receipt.GetString("orderId"));
						if (verify)
							m_paid.Add(product);
					}
					catch (Exception) { }
					ack.Push("verify", verify ? "1" : "0");
					ack.Push("productName", product);
				}
				break;
			default:
				ack = new WebPacket();
				ack.Push("msg", "unknown request");
				break;
		}
		ack.Serialize();
		// The client turns each reply byte into a char, so text beyond ASCII goes as \u escapes.
		System.Text.StringBuilder json = new System.Text.StringBuilder();
		foreach (char c in ack.GetData())
			json.Append(c < 128 ? c.ToString() : "\\u" + ((int)c).ToString("x4"));
		ack.SetData(json.ToString());
		ack.Encode(WebKey.Key);
		return ack.GetData().Substring(32);
	}
	#endregion
}
