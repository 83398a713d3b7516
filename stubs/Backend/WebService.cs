// Stand-in for the game's web service (PHP over MySQL): answers POST /unitymysql/NAME.php on
// 127.0.0.1 from the tables of its data file, with the replies the game's scripts parse.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Backend {
	public class WebService {
		Tables tables;
		readonly object table_lock = new object();
		HttpListener listener;

		public static string DataFile {
			get { return Path.Combine(AppContext.BaseDirectory, "data.txt"); }
		}

		public WebService(string data_file) {
			tables = Tables.load(data_file);
		}

		// listens on http://127.0.0.1:PORT/ (port 0 picks a free loopback port); returns the port
		public int Start(int port) {
			for (int attempt = 0; ; attempt++) {
				int p = port != 0 ? port : free_port();
				HttpListener l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + p + "/");
				try {
					l.Start();
				} catch (HttpListenerException) {
					l.Close();
					if (port != 0 || attempt >= 9) throw;
					continue;
				}
				listener = l;
				Task.Run(() => serve(l));
				return p;
			}
		}

		public void Stop() {
			if (listener == null) return;
			listener.Close();
			listener = null;
		}

		static int free_port() {
			TcpListener t = new TcpListener(IPAddress.Loopback, 0);
			t.Start();
			int p = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
			return p;
		}

		// one request at a time
		async Task serve(HttpListener l) {
			while (true) {
				HttpListenerContext context;
				try {
					context = await l.GetContextAsync();
				} catch (Exception) {
					return; // stopped
				}
				try {
					handle(context);
				} catch (Exception) {
					try { context.Response.Abort(); } catch (Exception) { }
				}
			}
		}

		void handle(HttpListenerContext context) {
			HttpListenerRequest request = context.Request;
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) {
				body = reader.ReadToEnd();
			}
			string path = request.Url.AbsolutePath;
			string reply = null;
			const string prefix = "/unitymysql/";
			if (request.HttpMethod == "POST" && path.StartsWith(prefix) && path.EndsWith(".php")) {
				string name = path.Substring(prefix.Length, path.Length - prefix.Length - 4);
				lock (table_lock) {
					reply = answer(name, parse_form(body));
				}
			}
			HttpListenerResponse response = context.Response;
			byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "Not Found");
			response.StatusCode = reply == null ? 404 : 200;
			response.ContentType = "text/plain; charset=utf-8";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		// a=1&b=2, '+' is a space; a repeated field keeps its last value, as PHP reads it
		static Dictionary<string, string> parse_form(string body) {
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&')) {
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				string value = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
				form[key] = value;
			}
			return form;
		}

		static string field(Dictionary<string, string> form, string name) {
			string value;
			return form.TryGetValue(name, out value) ? value : "";
		}

		// the field as an id; -1 (no row) when missing or not a number
		static int id_field(Dictionary<string, string> form, string name) {
			int id;
			return int.TryParse(field(form, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? id : -1;
		}

		// the reply for endpoint NAME.php, null for an unknown endpoint
		string answer(string name, Dictionary<string, string> form) {
			switch (name) {
				case "Register": return register(form);
				case "user_hanger_info": return user_hanger_info(form);
				case "planet_sector": return planet_sector(id_field(form, "planet"));
				case "sector_planet": return sector_column(id_field(form, "sector_id"), "planet");
				case "sector_zone": return sector_column(id_field(form, "sector_id"), "zone");
				case "planet_info": return columns("planets", id_field(form, "planet_id"), "0", "id", "name", "gate");
				case "galaxy_info": return columns("sectors", id_field(form, "sector_id"), "Empty", "id", "x", "y", "planet", "safe_field", "zone", "con1", "con2", "con3", "con4", "con5");
				case "guild_info": return columns("guilds", id_field(form, "guild_id"), "Empty", "name");
				case "ship_info": return columns("ships", id_field(form, "ship_id"), "Empty", "class", "type", "cost", "exp", "hull", "shields", "jump", "reload_min", "reload_max", "evasion", "gunports", "extports", "cargo");
				case "class": return columns("classes", id_field(form, "class_id"), "Empty", "name");
				case "type": return columns("types", id_field(form, "type_id"), "Empty", "name");
				case "id_to_enemy_info": return id_to_enemy_info(id_field(form, "user_id"));
				case "id_to_bot_info": return columns("bots", id_field(form, "bot_id"), "Empty", "id", "name", "class", "type");
				case "bot_info": return columns("bots", id_field(form, "bot_id"), "Empty", "id", "name", "guild", "class", "type");
				case "update_last_planet": return update_last_planet(form);
				case "gun_info": return columns("guns", id_field(form, "gun_id"), "Empty", "id", "name", "cost", "accuracy", "firerate", "damage", "exp");
				case "ext_info": return columns("extensions", id_field(form, "ext_id"), "Empty", "id", "name", "cost", "exp");
			}
			return null;
		}

		// the named columns of the row with that id, comma separated; none when there is no such row
		string columns(string table_name, int id, string none, params string[] names) {
			Table table = tables[table_name];
			string[] row = table.find(id);
			if (row == null) return none;
			string[] values = new string[names.Length];
			for (int i = 0; i < names.Length; i++) values[i] = table.get(row, names[i]);
			return string.Join(",", values);
		}

		string register(Dictionary<string, string> form) {
			Table users = tables["users"];
			string login = field(form, "login_name");
			string nick = field(form, "nick_name");
			if (users.find("login", login) != null) return "login exist. \n";
			if (users.find("nick", nick) != null) return "nickname exist. \n";
			string[] row = new string[users.columns.Length];
			for (int i = 0; i < row.Length; i++) row[i] = "0";
			users.set(row, "id", (users.max_id() + 1).ToString(CultureInfo.InvariantCulture));
			users.set(row, "login", login);
			users.set(row, "nick", nick);
			users.set(row, "email", field(form, "user_email"));
			users.set(row, "password", field(form, "user_password"));
			users.set(row, "shipselect", "1");
			users.set(row, "last_planet", "1");
			users.rows.Add(row);
			return "registered. \n";
		}

		string user_hanger_info(Dictionary<string, string> form) {
			Table users = tables["users"];
			string slot = field(form, "slot");
			string[] row = users.find("login", field(form, "user_name"));
			int n;
			if (row == null || !slot.StartsWith("slot_") || !int.TryParse(slot.Substring(5), NumberStyles.None, CultureInfo.InvariantCulture, out n) || n < 1 || n > 6) {
				return "0,0";
			}
			string value = users.get(row, "slot_" + n);
			return value.Contains(":") ? value.Replace(':', ',') : "0,0";
		}

		string planet_sector(int planet) {
			if (planet <= 0) return "0";
			string[] row = tables["sectors"].find("planet", planet.ToString(CultureInfo.InvariantCulture));
			return row == null ? "0" : row[0];
		}

		string sector_column(int sector_id, string name) {
			Table sectors = tables["sectors"];
			string[] row = sectors.find(sector_id);
			return row == null ? "0" : sectors.get(row, name);
		}

		string id_to_enemy_info(int user_id) {
			Table users = tables["users"];
			string[] row = users.find(user_id);
			if (row == null) return "Empty";
			int guild_id = Table.to_int(users.get(row, "guild"));
			string[] guild = guild_id > 0 ? tables["guilds"].find(guild_id) : null;
			string guild_name = guild == null ? "" : tables["guilds"].get(guild, "name");
			return users.get(row, "login") + "," + guild_name + "," + users.get(row, "shipselect");
		}

		string update_last_planet(Dictionary<string, string> form) {
			Table users = tables["users"];
			string[] row = users.find("login", field(form, "user_name"));
			int planet;
			if (row != null && int.TryParse(field(form, "last_planet"), NumberStyles.Integer, CultureInfo.InvariantCulture, out planet)) {
				users.set(row, "last_planet", planet.ToString(CultureInfo.InvariantCulture));
			}
			return "ok";
		}
	}
}
