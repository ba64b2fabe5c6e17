// Stand-in for the game's auth server: users and links in memory, served over HTTP on a loopback URL.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Elravan.Auth;
using Elravan.Server;
using Elravan.Server.Result;
using Elravan.Utils;

namespace Elravan.Stubs
{
	public class GameServer
	{
		private readonly HttpListener _listener = new HttpListener();
		private readonly List<AuthData> _users = new List<AuthData>();

		public GameServer(string url)
		{
			_listener.Prefixes.Add(url);
			_listener.Start();
			Listen();
		}

		private async void Listen()
		{
			while (true)
			{
				HttpListenerContext context = await _listener.GetContextAsync();
				_ = Task.Run(() => Serve(context));
			}
		}

		private void Serve(HttpListenerContext context)
		{
			Dictionary<string, JsonElement> fields = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(context.Request.InputStream);
			object answer;
			lock (_users)
				answer = Answer(context.Request.Url.Segments[^1], name => fields[name].ToString());
			if (answer != null)
				context.Response.OutputStream.Write(JsonSerializer.SerializeToUtf8Bytes(answer));
			context.Response.Close();
		}

		private object Answer(string method, Func<string, string> field)
		{
			if (method == "register")
			{
				if (field("sig") != Md5.GetHash(field("id") + "_REGISTER_SALT_PLACEHOLDER"))
					return new ServerResult { Error = ServerError.WrongSignature };
				_users.Add(new AuthData((_users.Count + 1).ToString(), Guid.NewGuid().ToString("N")));
				return Result(_users[^1]);
			}
			string code = method == "get_links" ? null : field("linkCode");
			if (code != null && field("linkKey") != (code == LinkCodes.ODIN ? Md5.GetHash(field("linkId") + "_ODIN_KEY_SALT_PLACEHOLDER") : "token-" + field("linkId")))
				return new ServerResult { Error = ServerError.WrongKey };
			if (method == "auth")
			{
				AuthData holder = _users.Find(u => u.GetLink(code) == field("linkId"));
				return holder == null ? null : Result(holder);
			}
			AuthData user = _users.Find(u => u.UserId == field("userId"));
			if (user == null || user.AuthKey != field("authKey"))
				return new ServerResult { Error = ServerError.WrongKey };
			if (code == null)
				return new LinksResult { Links = new Dictionary<string, string>(user.Links) };
			foreach (AuthData other in _users)
				if (other.GetLink(code) == field("linkId"))
					other.Links.Remove(code);
			user.SetLink(code, field("linkId"));
			return null;
		}

		private AuthResult Result(AuthData user)
		{
			return new AuthResult { UserId = user.UserId, AuthKey = user.AuthKey };
		}
	}
}
