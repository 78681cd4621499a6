// The game-server stand-in: hosts the client's API (POST /{controller}/{action}) and resource host (GET /resource/{name}).
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
	public static class Program
	{
		/// <summary>Listens on http://127.0.0.1:80 unless --urls or ASPNETCORE_URLS says otherwise; GAMESERVER_DB names the SQLite file.</summary>
		public static void Main(string[] args)
		{
			WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
			if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:80");
			WebApplication app = builder.Build();
			string dir = AppContext.BaseDirectory;
			Server server = new Server(Path.Combine(dir, "masterdata.json"), Environment.GetEnvironmentVariable("GAMESERVER_DB") ?? Path.Combine(dir, "gameserver.db"));
			app.MapGet("/resource/{name}", (string name) => server.Resource(name));
			app.MapPost("/{controller}/{action}", (HttpContext http, string controller, string action) => server.Api(http, controller + "/" + action));
			app.Run();
		}
	}
}
