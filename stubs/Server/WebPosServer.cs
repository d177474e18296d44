// Stand-in for the WebPos server (ASP.NET SignalR 2 hub "WebPosHub", long polling only).
// Speaks the SignalR 2 HTTP protocol to Microsoft.AspNet.SignalR.Client and keeps its state in memory, seeded from data.json.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebPosServer
{
	public sealed class Server
	{
		const string Hub = "WebPosHub";
		/// <summary>
		/// Polls here return empty after 8 s, while a SignalR 2 server holds a long poll up to its
		/// ConnectionTimeout, 110 s by default.
		/// </summary>
		const int PollMs = 8000;
		static readonly StringComparison Nocase = StringComparison.OrdinalIgnoreCase;

		sealed class Holder { public uint Id; public string Number, Card, Name, Photo; public int CardType; public decimal Balance; }
		sealed class Group { public ushort Id; public string Code, Name; }
		sealed class Item { public ushort Id, Group, PrepSec; public string Code, Name, Unit; public decimal Price; public byte Disc; public bool Favourite; }
		sealed class OrderLine { public ushort Item; public short Qty; }
		sealed class Order { public uint SalesId; public int Station; public byte QueueNo, Status; public List<OrderLine> Lines = new List<OrderLine>(); }
		sealed class Data { public List<JObject> Stations; public List<Holder> Holders; public List<Group> Groups; public List<Item> Items; public List<Order> Orders; }
		sealed class Sale { public uint Id; public bool Paid; public List<Line> Lines = new List<Line>(); }
		sealed class Line { public uint DetId; public Item Item; public short Qty; public Sale Sale; }
		sealed class Conn { public string Id; public long Cursor; public Holder Holder; public List<JToken> Pending = new List<JToken>(); }

		readonly string dataFile;
		readonly Data data;
		readonly object gate = new object();
		readonly Dictionary<string, Conn> conns = new Dictionary<string, Conn>();
		readonly Dictionary<int, HashSet<string>> groups = new Dictionary<int, HashSet<string>>();
		readonly Dictionary<uint, Sale> sales = new Dictionary<uint, Sale>();
		readonly Dictionary<uint, Line> lines = new Dictionary<uint, Line>();
		uint lastSale, lastDet;
		int generation;
		HttpListener listener;
		byte[] png;

		public Server(string dataFile)
		{
			this.dataFile = Path.GetFullPath(dataFile);
			data = JsonConvert.DeserializeObject<Data>(File.ReadAllText(this.dataFile));
			lastSale = data.Orders.Select(o => o.SalesId).DefaultIfEmpty(0u).Max();
		}

		public void Start(int port)
		{
			var l = new HttpListener();
			l.Prefixes.Add("http://127.0.0.1:" + port + "/");
			l.Start();
			listener = l;
			new Thread(() => Accept(l)) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			var l = listener;
			listener = null;
			if (l == null)
				return;
			lock (gate)
			{
				generation++;
				Monitor.PulseAll(gate);
			}
			l.Close();
		}

		public static void Main(string[] args)
		{
			var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			var file = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");
			new Server(file).Start(port);
			Console.WriteLine("WebPos server stand-in on http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		void Accept(HttpListener l)
		{
			while (l.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = l.GetContext();
				}
				catch
				{
					return;
				}
				new Thread(() => Handle(ctx)) { IsBackground = true }.Start();
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			try
			{
				var path = ctx.Request.Url.AbsolutePath;
				var q = ctx.Request.QueryString;
				var token = q["connectionToken"] ?? "";
				int gen;
				lock (gate)
					gen = generation;
				if (path.StartsWith("/photos/", Nocase))
				{
					Write(ctx, "image/png", Png());
					return;
				}
				JToken reply;
				switch (path.StartsWith("/signalr/", Nocase) ? path.Substring(9).ToLowerInvariant() : "")
				{
					case "negotiate":
						var id = Guid.NewGuid().ToString("N");
						reply = new JObject
						{
							["Url"] = "/signalr", ["ConnectionToken"] = id, ["ConnectionId"] = id, ["KeepAliveTimeout"] = JValue.CreateNull(),
							["DisconnectTimeout"] = 30.0, ["ConnectionTimeout"] = 110.0, ["TryWebSockets"] = false,
							["ProtocolVersion"] = q["clientProtocol"] ?? "1.5", ["TransportConnectTimeout"] = 5.0, ["LongPollDelay"] = 0.0
						};
						break;
					case "connect":
					case "reconnect":
					case "poll":
						reply = Receive(token, path.EndsWith("/poll"), path.EndsWith("/connect"), gen);
						if (reply == null)
						{
							ctx.Response.Abort();
							return;
						}
						break;
					case "start":
						reply = new JObject { ["Response"] = "started" };
						break;
					case "ping":
						reply = new JObject { ["Response"] = "pong" };
						break;
					case "send":
						var form = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
						var field = form.Split('&').FirstOrDefault(f => f.StartsWith("data=")) ?? "data=";
						lock (gate)
						{
							var c = GetConn(token);
							reply = Invoke(c, JObject.Parse(Uri.UnescapeDataString(field.Substring(5).Replace('+', ' '))));
							// The reply waits up to a second for the caller to poll its pushes,
							// whereas a SignalR 2 server answers a send without such a wait.
							var until = DateTime.UtcNow.AddSeconds(1);
							while (c.Pending.Count > 0 && DateTime.UtcNow < until)
								Monitor.Wait(gate, 50);
						}
						break;
					case "abort":
						lock (gate)
						{
							conns.Remove(token);
							foreach (var g in groups.Values)
								g.Remove(token);
							Monitor.PulseAll(gate);
						}
						reply = null;
						break;
					default:
						ctx.Response.StatusCode = 404;
						ctx.Response.Close();
						return;
				}
				Write(ctx, "application/json; charset=UTF-8", Encoding.UTF8.GetBytes(reply == null ? "" : reply.ToString(Formatting.None)));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
				try
				{
					ctx.Response.Abort();
				}
				catch
				{
				}
			}
		}

		static void Write(HttpListenerContext ctx, string type, byte[] body)
		{
			ctx.Response.ContentType = type;
			ctx.Response.AddHeader("Cache-Control", "no-cache");
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}

		byte[] Png()
		{
			if (png == null)
			{
				using (var bmp = new Bitmap(96, 96))
				using (var g = Graphics.FromImage(bmp))
				using (var m = new MemoryStream())
				{
					g.Clear(Color.LightGray);
					bmp.Save(m, ImageFormat.Png);
					png = m.ToArray();
				}
			}
			return png;
		}

		Conn GetConn(string token)
		{
			Conn c;
			if (!conns.TryGetValue(token, out c))
				conns[token] = c = new Conn { Id = token };
			return c;
		}

		JObject Receive(string token, bool wait, bool init, int gen)
		{
			lock (gate)
			{
				var c = GetConn(token);
				var until = DateTime.UtcNow.AddMilliseconds(PollMs);
				while (wait && c.Pending.Count == 0 && gen == generation && conns.ContainsKey(token))
				{
					var left = (int)(until - DateTime.UtcNow).TotalMilliseconds;
					if (left <= 0)
						break;
					Monitor.Wait(gate, left);
				}
				if (gen != generation)
					return null;
				var r = new JObject { ["C"] = (++c.Cursor).ToString() };
				if (init)
					r["S"] = 1;
				r["M"] = new JArray(c.Pending);
				c.Pending.Clear();
				Monitor.PulseAll(gate);
				return r;
			}
		}

		JObject Invoke(Conn c, JObject msg)
		{
			var r = new JObject { ["I"] = (string)msg["I"] };
			if (!string.Equals((string)msg["H"], Hub, Nocase) || !string.Equals((string)msg["M"], "Command", Nocase))
			{
				r["E"] = "'" + msg["H"] + "." + msg["M"] + "' is not a hub method";
				return r;
			}
			var text = (string)msg["A"][0] ?? "";
			bool ok;
			try
			{
				ok = Command(c, text);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
			{
				ok = Refuse(c, "Invalid arguments");
			}
			Console.WriteLine("{0} {1} -> {2}", c.Id.Length > 8 ? c.Id.Substring(0, 8) : c.Id, text, ok ? "accepted" : "refused");
			r["R"] = ok;
			return r;
		}

		void Push(Conn c, string method, params object[] args)
		{
			c.Pending.Add(new JObject { ["H"] = Hub, ["M"] = method, ["A"] = JArray.FromObject(args) });
			Monitor.PulseAll(gate);
		}

		void PushGroup(int station, string method, params object[] args)
		{
			Conn c;
			foreach (var id in Members(station))
				if (conns.TryGetValue(id, out c))
					Push(c, method, args);
		}

		bool Refuse(Conn c, string reason)
		{
			Push(c, "message", "!" + reason, 3000);
			return false;
		}

		HashSet<string> Members(int station)
		{
			HashSet<string> s;
			if (!groups.TryGetValue(station, out s))
				groups[station] = s = new HashSet<string>();
			return s;
		}

		Holder HolderById(string id) => data.Holders.FirstOrDefault(h => h.Id == uint.Parse(id));

		Item ItemById(ushort id) => data.Items.FirstOrDefault(i => i.Id == id);

		static object HolderRec(Holder h) => new { h.Id, h.Name, Filename = h.Photo ?? "", h.CardType, Photo = h.Photo ?? "" };

		static object CardResult(Holder h) => new { h.Id, Code = h.Number, h.Name, Extra = new[] { h.CardType.ToString("X2") } };

		static object ItemRec(Item i) => new { i.Id, i.Code, i.Name, i.Unit };

		string OrdersJson(IEnumerable<Order> orders)
		{
			return JsonConvert.SerializeObject(orders.OrderBy(o => o.SalesId).SelectMany(o => o.Lines.Select(l =>
			{
				var i = ItemById(l.Item);
				return new { o.SalesId, o.QueueNo, o.Status, Desc = i?.Name ?? "", l.Qty, Unit = i?.Unit ?? "", PrepSec = i?.PrepSec ?? 0 };
			})));
		}

		bool ShowHolder(Conn c, Holder h, string reason)
		{
			if (h == null)
				return Refuse(c, reason);
			c.Holder = h;
			Push(c, "holder", HolderRec(h));
			return true;
		}

		void PushLine(Conn c, Line l) => Push(c, "line", l.DetId, l.Item.Id, l.Qty, l.Item.Price, l.Item.Disc);

		bool Command(Conn c, string text)
		{
			var a = text.Split(' ');
			switch (a[0])
			{
				case "HourChanged":
					return true;
				case "JoinGroup":
				{
					var station = int.Parse(a[1]);
					Members(station).Add(c.Id);
					Push(c, "orders", OrdersJson(data.Orders.Where(o => o.Station == station && o.Status < 4)));
					return true;
				}
				case "LeaveGroup":
					Members(int.Parse(a[1])).Remove(c.Id);
					return true;
				case "UpdateStatus":
				{
					var o = data.Orders.FirstOrDefault(x => x.SalesId == uint.Parse(a[1]));
					if (o == null)
						return Refuse(c, "Unknown order " + a[1]);
					var status = byte.Parse(a[2]);
					if (status > 4)
						return Refuse(c, "Order " + o.QueueNo + " is already done");
					o.Status = status;
					PushGroup(int.Parse(a[3]), "status", o.SalesId, status);
					return true;
				}
				case "ReadCard":
					return ShowHolder(c, data.Holders.FirstOrDefault(h => string.Equals(h.Card, a[1], Nocase)), "Unknown card");
				case "FindCard":
					return ShowHolder(c, data.Holders.FirstOrDefault(h => h.Number == a[1]), "Unknown card " + a[1]);
				case "SelectCard":
					return ShowHolder(c, HolderById(a[1]), "Unknown card holder " + a[1]);
				case "GetBalance":
				{
					var h = HolderById(a[1]);
					if (h == null)
						return Refuse(c, "Unknown card holder " + a[1]);
					Push(c, "balance", h.Balance);
					return true;
				}
				case "FindName":
				{
					var name = text.Length > 9 ? text.Substring(9) : "";
					var found = data.Holders.Where(h => h.Name.IndexOf(name, Nocase) >= 0).Select(CardResult).ToList();
					if (found.Count == 0)
						return Refuse(c, "No card holder named " + name);
					Push(c, "results", found);
					return true;
				}
				case "Search":
				{
					var t = a.Length > 3 ? Uri.UnescapeDataString(a[3]) : "";
					var byName = a[2] == "Name";
					Func<string, bool> match = s => byName ? s.IndexOf(t, Nocase) >= 0 : s.StartsWith(t, Nocase);
					if (a[1] == "cards")
						Push(c, "results", data.Holders.Where(h => match(byName ? h.Name : h.Number)).Select(CardResult).ToList());
					else if (a[1] == "items")
						Push(c, "results", data.Items.Where(i => match(byName ? i.Name : i.Code)).Select(i => new { i.Id, i.Code, i.Name, Extra = new[] { i.Unit } }).ToList());
					else
						return Refuse(c, "Unknown search " + a[1]);
					return true;
				}
				case "Sync":
					Push(c, "items", (byte)0, data.Groups.Select(g => new { g.Id, g.Code, g.Name, Unit = "" }).ToList());
					Push(c, "items", (byte)1, data.Items.Where(i => i.Favourite).Select(ItemRec).ToList());
					if (c.Holder != null)
						Push(c, "holder", HolderRec(c.Holder));
					return true;
				case "GetItems":
				{
					var g = data.Groups.FirstOrDefault(x => x.Id == ushort.Parse(a[2]));
					if (g == null)
						return Refuse(c, "Unknown group " + a[2]);
					Push(c, "items", (byte)2, data.Items.Where(i => i.Group == g.Id).Select(ItemRec).ToList());
					return true;
				}
				case "AddItem":
				{
					var item = ItemById(ushort.Parse(a[4]));
					if (item == null)
						return Refuse(c, "Unknown item");
					var count = short.Parse(a[5]);
					if (count <= 0)
						return Refuse(c, "Count must be positive");
					if (uint.Parse(a[7]) != 0 && count * item.Price * (100 - item.Disc) / 100 > decimal.Parse(a[8]))
						return Refuse(c, "Balance too low");
					Sale s;
					if (!sales.TryGetValue(uint.Parse(a[3]), out s))
					{
						sales[++lastSale] = s = new Sale { Id = lastSale };
						Push(c, "sale", s.Id);
					}
					var l = new Line { DetId = ++lastDet, Item = item, Qty = count, Sale = s };
					s.Lines.Add(l);
					lines[l.DetId] = l;
					PushLine(c, l);
					return true;
				}
				case "AddQty":
				case "RemoveItem":
				{
					Line l;
					if (!lines.TryGetValue(uint.Parse(a[1]), out l))
						return Refuse(c, "Unknown line " + a[1]);
					l.Qty = a[0] == "AddQty" ? (short)Math.Max(0, l.Qty + short.Parse(a[2])) : (short)0;
					if (l.Qty == 0)
					{
						lines.Remove(l.DetId);
						l.Sale.Lines.Remove(l);
					}
					PushLine(c, l);
					return true;
				}
				case "Pay":
				{
					Sale s;
					if (!sales.TryGetValue(uint.Parse(a[2]), out s) || s.Lines.Count == 0)
						return Refuse(c, "Nothing to pay");
					var due = decimal.Parse(a[5]);
					var station = int.Parse(a[8]);
					var queueNo = int.Parse(a[9]);
					if (station != 0 && (queueNo < 1 || queueNo > 255))
						return Refuse(c, "Invalid queue number " + a[9]);
					if (a[3] == "1")
					{
						var h = HolderById(a[4]);
						if (h == null || h.Balance < due)
							return Refuse(c, "Balance too low");
						h.Balance -= due;
						Push(c, "balance", h.Balance);
					}
					else if (decimal.Parse(a[6]) < due)
						return Refuse(c, "Not enough cash");
					s.Paid = true;
					if (station != 0)
					{
						var o = new Order { SalesId = s.Id, Station = station, QueueNo = (byte)queueNo, Status = 1 };
						o.Lines.AddRange(s.Lines.Select(l => new OrderLine { Item = l.Item.Id, Qty = l.Qty }));
						data.Orders.RemoveAll(x => x.SalesId == s.Id);
						data.Orders.Add(o);
						PushGroup(station, "orders", OrdersJson(new[] { o }));
					}
					return true;
				}
				case "CloseSale":
				{
					Sale s;
					if (!sales.TryGetValue(uint.Parse(a[1]), out s))
						return Refuse(c, "Unknown sale " + a[1]);
					sales.Remove(s.Id);
					foreach (var l in s.Lines)
						lines.Remove(l.DetId);
					return true;
				}
				case "TopUp":
				{
					var h = HolderById(a[1]);
					if (h == null)
						return Refuse(c, "Unknown card holder " + a[1]);
					var amount = decimal.Parse(a[2]);
					if (amount <= 0)
						return Refuse(c, "Amount must be positive");
					h.Balance += amount;
					Push(c, "balance", h.Balance);
					return true;
				}
				case "PrintReceipt":
				{
					var dir = Path.Combine(Path.GetDirectoryName(dataFile), "receipts");
					Directory.CreateDirectory(dir);
					var file = Path.Combine(dir, Path.GetFileName(a[1]) + ".txt");
					File.WriteAllText(file, Encoding.UTF8.GetString(Convert.FromBase64String(a[2])));
					Console.WriteLine("receipt written to " + file);
					return true;
				}
				default:
					return Refuse(c, "Unknown command");
			}
		}
	}
}
