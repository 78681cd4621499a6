// The game-server stand-in: the client's protocol (AES+Base64 envelope, headers, signature), SQLite state and the master data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;
using VisEncRyption;

namespace GameServer
{
	public class ApiError : Exception
	{
		public int Code;
		public ApiError(int code, string message) : base(message) { Code = code; }
	}

	/// <summary>One API call: the decoded request, the signed-in user and the stores.</summary>
	public class Ctx
	{
		public JsonNode Req;
		public string U;
		public string Sid;
		public long Now;
		public long I(string key) { return J.L(Req, key); }
		public string S(string key) { return J.S(Req, key); }
		public IEnumerable<JsonNode> List() { return Req is JsonArray a ? a.Where(n => n != null) : new[] { Req }; }
	}

	/// <summary>Reads values out of request and master JSON, numbers and numeric strings alike.</summary>
	public static class J
	{
		public static long L(JsonNode n, string key)
		{
			JsonNode v;
			if (!(n is JsonObject o) || !o.TryGetPropertyValue(key, out v) || v == null) return 0;
			if (v.GetValueKind() == JsonValueKind.Number) return (long)v.GetValue<double>();
			long r;
			long.TryParse(v.ToString(), out r);
			return r;
		}

		public static int I(JsonNode n, string key) { return (int)L(n, key); }

		public static string S(JsonNode n, string key)
		{
			JsonNode v;
			if (!(n is JsonObject o) || !o.TryGetPropertyValue(key, out v) || v == null) return string.Empty;
			return v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToString();
		}
	}

	/// <summary>The one SQLite connection; every value goes in as a parameter ($0, $1, ...).</summary>
	public class Db
	{
		private readonly SqliteConnection conn;

		public Db(string path, Dictionary<string, string> schema)
		{
			conn = new SqliteConnection("Data Source=" + path);
			conn.Open();
			foreach (KeyValuePair<string, string> t in schema)
			{
				IEnumerable<string> cols = t.Value.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(c => c.EndsWith(":s")
					? "\"" + c.Substring(0, c.Length - 2) + "\" TEXT NOT NULL DEFAULT ''" : "\"" + c + "\" INTEGER NOT NULL DEFAULT 0");
				X("CREATE TABLE IF NOT EXISTS " + t.Key + " (" + string.Join(", ", cols) + ")");
			}
		}

		private SqliteCommand Cmd(string sql, object[] args)
		{
			SqliteCommand cmd = conn.CreateCommand();
			cmd.CommandText = sql;
			for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("$" + i, args[i] ?? string.Empty);
			return cmd;
		}

		public List<Dictionary<string, object>> Q(string sql, params object[] args)
		{
			List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
			using (SqliteCommand cmd = Cmd(sql, args))
			using (SqliteDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					Dictionary<string, object> row = new Dictionary<string, object>();
					for (int i = 0; i < r.FieldCount; i++) row[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
					rows.Add(row);
				}
			}
			return rows;
		}

		public Dictionary<string, object> One(string sql, params object[] args) { return Q(sql, args).FirstOrDefault(); }

		public int X(string sql, params object[] args) { using (SqliteCommand cmd = Cmd(sql, args)) return cmd.ExecuteNonQuery(); }

		public long L(string sql, params object[] args)
		{
			using (SqliteCommand cmd = Cmd(sql, args))
			{
				object v = cmd.ExecuteScalar();
				return v == null || v is DBNull ? 0 : Convert.ToInt64(v);
			}
		}

		/// <summary>Inserts one row from name/value pairs.</summary>
		public void Insert(string table, params object[] pairs)
		{
			List<string> cols = new List<string>();
			List<object> vals = new List<object>();
			for (int i = 0; i + 1 < pairs.Length; i += 2)
			{
				cols.Add("\"" + pairs[i] + "\"");
				vals.Add(pairs[i + 1]);
			}
			X("INSERT INTO " + table + " (" + string.Join(",", cols) + ") VALUES (" + string.Join(",", vals.Select((v, i) => "$" + i)) + ")", vals.ToArray());
		}

		public static long N(Dictionary<string, object> row, string key) { return row == null || row[key] == null ? 0 : Convert.ToInt64(row[key]); }
	}

	/// <summary>The master tables and the resource list, all from masterdata.json.</summary>
	public class Master
	{
		private readonly JsonObject root;

		public Master(string path) { root = JsonNode.Parse(File.ReadAllText(path), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject(); }

		public JsonArray T(string table) { return root[table] as JsonArray ?? new JsonArray(); }

		public IEnumerable<JsonObject> Rows(string table) { return T(table).OfType<JsonObject>(); }

		public IEnumerable<JsonObject> Where(string table, string key, long value) { return Rows(table).Where(r => J.L(r, key) == value); }

		public JsonObject Find(string table, string key, long value) { return Where(table, key, value).FirstOrDefault(); }
	}

	public partial class Server
	{
		private const string SysUserId = "100000000001";
		private const string SysPubKey = "YOUR_SYS_PUB_KEY";
		private static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		private readonly Db db;
		private readonly Master m;
		private readonly Random rnd = new Random();
		private readonly Dictionary<string, Func<Ctx, object>> api = new Dictionary<string, Func<Ctx, object>>();
		private readonly HashSet<string> open = new HashSet<string> { "User/GetRegistKey", "User/Regist", "User/RegistMigration", "User/ConfirmMigration", "User/GetDiffResource", "User/GetLastResourceRevision" };

		public Server(string masterPath, string dbPath)
		{
			m = new Master(masterPath);
			db = new Db(dbPath, Schema());
			RegisterUser();
			RegisterPlay();
		}

		private void On(string uri, Func<Ctx, object> handler) { api[uri] = handler; }

		/// <summary>POST /{controller}/{action}: body {"JSON": AES(Base64(json))}, answer AES(Base64(envelope)).</summary>
		public async Task Api(HttpContext http, string uri)
		{
			string body;
			using (StreamReader sr = new StreamReader(http.Request.Body, Encoding.UTF8)) body = await sr.ReadToEndAsync();
			Func<Ctx, object> handler;
			if (!api.TryGetValue(uri, out handler))
			{
				http.Response.StatusCode = 404;
				return;
			}
			int code = 0;
			string msg = string.Empty;
			string data = "{}";
			Ctx c = new Ctx { Now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), Sid = http.Request.Headers["Session-Id"].ToString() };
			bool done = false;
			lock (db)
			{
				db.X("BEGIN");
				try
				{
					string enc = J.S(JsonNode.Parse(body), "JSON");
					string text = Encoding.UTF8.GetString(Convert.FromBase64String(AESEncryption.AES_decrypt(SysUserId, SysPubKey, enc)));
					c.Req = string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text);
					c.U = SignedUser(http.Request.Headers["User-Id"].ToString(), http.Request.Headers["Signature"].ToString(), uri);
					if (c.U != null) DailyCheck(c.U, c.Now);
					data = JsonSerializer.Serialize(handler(c), JsonOut);
					done = true;
				}
				catch (ApiError e)
				{
					code = e.Code;
					msg = e.Message;
				}
				catch (Exception e) when (e is JsonException || e is FormatException || e is CryptographicException || e is InvalidOperationException)
				{
					code = 90000;
					msg = "bad request: " + e.Message;
				}
				finally
				{
					db.X(done ? "COMMIT" : "ROLLBACK");
				}
				Headers(http.Response, c.U, c.Now);
			}
			string error = JsonSerializer.Serialize(new { err_code = code, err_msg = msg }, JsonOut);
			string envelope = JsonSerializer.Serialize(new { error = error, data = data }, JsonOut);
			string answer = AESEncryption.AES_encrypt(SysUserId, SysPubKey, Convert.ToBase64String(Encoding.UTF8.GetBytes(envelope)));
			http.Response.ContentType = "text/json; charset=utf-8";
			await http.Response.WriteAsync(answer);
		}

		/// <summary>Signature = md5(user id + uuid without dashes, lower case); no User-Id means the system user.</summary>
		private string SignedUser(string userId, string signature, string uri)
		{
			string uuid = SysPubKey;
			string id = SysUserId;
			if (!string.IsNullOrEmpty(userId))
			{
				Dictionary<string, object> u = db.One("SELECT uuid FROM users WHERE user_id=$0", userId);
				if (u == null) throw new ApiError(30015, "unknown user id");
				uuid = (string)u["uuid"];
				id = userId;
			}
			else if (!open.Contains(uri) && !uri.StartsWith("Master/")) throw new ApiError(30015, "sign in first");
			if (signature != Md5(id + uuid.Replace("-", string.Empty).ToLower())) throw new ApiError(90000, "invalid signature");
			return string.IsNullOrEmpty(userId) ? null : userId;
		}

		private void Headers(HttpResponse r, string u, long now)
		{
			r.Headers["Status-Code"] = "0";
			r.Headers["Timestamp"] = now.ToString();
			if (u == null) return;
			Dictionary<string, object> p = db.One("SELECT bonus_pending, new_present, read_info_id FROM users WHERE user_id=$0", u);
			if (p == null) return;
			r.Headers["Login-Bonus"] = Db.N(p, "bonus_pending").ToString();
			r.Headers["New-Information"] = UnreadInformation(Db.N(p, "read_info_id")).Count.ToString();
			r.Headers["New-Present"] = Db.N(p, "new_present").ToString();
			r.Headers["New-Present-Count"] = db.L("SELECT count(*) FROM t_user_present WHERE user_id=$0 AND status=1 AND create_time>=$1", u, PresentDeadline()).ToString();
		}

		public static string Md5(string s)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLower();
		}

		/// <summary>GET /resource/{name}: asset bundles (any *.unity3d) and the zip archives of the m_resource list, built from the data file.</summary>
		public IResult Resource(string name)
		{
			string file = name.StartsWith("android_") ? name.Substring("android_".Length) : name;
			JsonObject row = m.Rows("m_resource").FirstOrDefault(r => J.S(r, "file_name") == file);
			if (file.EndsWith(".zip") && row != null)
			{
				MemoryStream ms = new MemoryStream();
				using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				{
					foreach (JsonNode entry in row["contents"] as JsonArray ?? new JsonArray())
					{
						using (Stream s = zip.CreateEntry(entry.ToString()).Open())
						{
							byte[] b = Bundle(entry.ToString());
							s.Write(b, 0, b.Length);
						}
					}
				}
				return Results.Bytes(ms.ToArray(), "application/zip");
			}
			if (file.EndsWith(".unity3d")) return Results.Bytes(Bundle(file), "application/octet-stream");
			return Results.NotFound();
		}

		/// <summary>An asset bundle file: where bundles/NAME/ holds its files (a scenario script, a sound table), a zip archive of them;
		/// else for a character's voice (7{chara}51xx, voice_N) its sound table, as bundles/715101/ holds it;
		/// else its name and the asset names its m_resource row lists (else its own base name).</summary>
		private byte[] Bundle(string file)
		{
			string name = Path.GetFileNameWithoutExtension(file), dir = Path.Combine(AppContext.BaseDirectory, "bundles", name);
			if (Directory.Exists(dir) || System.Text.RegularExpressions.Regex.IsMatch(name, @"^(7\d51\d\d|voice_\d+)$"))
			{
				MemoryStream ms = new MemoryStream();
				using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				{
					if (!Directory.Exists(dir))
						using (StreamWriter w = new StreamWriter(zip.CreateEntry("table.txt").Open())) w.Write(new JsonObject { ["priority"] = 0, ["clipPath"] = name }.ToJsonString());
					else foreach (string f in Directory.GetFiles(dir)) zip.CreateEntryFromFile(f, Path.GetFileName(f));
				}
				return ms.ToArray();
			}
			JsonObject row = m.Rows("m_resource").FirstOrDefault(r => J.S(r, "file_name") == file);
			JsonNode assets = row?["assets"]?.DeepClone() ?? new JsonArray(Path.GetFileNameWithoutExtension(file));
			return Encoding.UTF8.GetBytes(new JsonObject { ["bundle"] = file, ["assets"] = assets }.ToJsonString());
		}
	}
}
