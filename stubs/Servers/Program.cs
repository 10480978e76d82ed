// Stand-in servers for this machine (the real ones can't be had here): the Aldeno Web API, the
// notification hub and the app's notification backend, on the framework's own web server. Users
// come from users.json beside it; tokens, registrations and installations are kept in memory.
// Each call it serves is logged on standard output.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Servers;

public static class StubServers
{
    public static void Main(string[] args) => Create(args).Run();

    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        builder.Services.AddSingleton<Store>();
        var app = builder.Build();
        var config = app.Configuration;
        var users = JsonSerializer.Deserialize<List<StoredUser>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json")),
            new JsonSerializerOptions { PropertyNameCaseInsensitive = true })!;
        var store = app.Services.GetRequiredService<Store>();
        var (tokens, registrations, installations) = (store.Tokens, store.Registrations, store.Installations);

        // A fresh token for the service whose key was sent, or 401.
        IResult Authorize(HttpRequest request, string header, string service, string? key)
        {
            if (string.IsNullOrEmpty(key) || request.Headers[header] != key)
            {
                Log(service, "authorize refused: wrong key");
                return Results.Unauthorized();
            }

            var token = Guid.NewGuid().ToString("N");
            tokens[token] = service;
            Log(service, "authorize: new token");
            return Results.Text(token);
        }

        bool Authorized(HttpRequest request, string service) =>
            tokens.TryGetValue(request.Headers["TokenAuth"].ToString(), out var owner) && owner == service;

        StoredUser? FindUser(string username) => users.FirstOrDefault(u => string.Equals(u.Username, username, StringComparison.OrdinalIgnoreCase));

        var aldeno = app.MapGroup("/api/Zenvano");
        aldeno.MapGet("/authorize", (HttpRequest r) => Authorize(r, "secretkey", "aldeno", config["Aldeno:SecretKey"]));
        aldeno.MapGet("/ValidaUsuario", (HttpRequest r) =>
        {
            if (!Authorized(r, "aldeno"))
                return Results.Unauthorized();
            var user = FindUser(r.Headers["username"].ToString());
            var valid = user != null && user.Password == r.Headers["password"];
            Log("aldeno", $"ValidaUsuario {r.Headers["username"]}: {(valid ? user!.User["codOperario"] : "refused")}");
            return Results.Text(valid ? user!.User.ToJsonString() : "null", "application/json");
        });
        aldeno.MapGet("/LogearseSinPassword", (HttpRequest r) =>
        {
            if (!Authorized(r, "aldeno"))
                return Results.Unauthorized();
            var user = FindUser(r.Headers["username"].ToString());
            var valid = user != null && r.Headers["appLogin"] == config["Aldeno:AppLogin"];
            Log("aldeno", $"LogearseSinPassword {r.Headers["username"]} from {r.Headers["appLogin"]}: {(valid ? user!.User["codOperario"] : "refused")}");
            return Results.Text(valid ? user!.User.ToJsonString() : "null", "application/json");
        });
        aldeno.MapGet("/EnviarEmailOlvidadaPassword", (HttpRequest r, string? email, string? nif) =>
        {
            if (!Authorized(r, "aldeno"))
                return Results.Unauthorized();
            var user = users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)
                                                 && string.Equals(u.Nif, nif, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                Log("aldeno", $"EnviarEmailOlvidadaPassword {email} {nif}: no such user");
                return Results.Json("No hay ningún usuario con ese e-mail y NIF", statusCode: StatusCodes.Status404NotFound);
            }

            Log("aldeno", $"EnviarEmailOlvidadaPassword: reminder e-mail sent to {user.Email} for user {user.Username}");
            return Results.Json($"Se ha enviado un e-mail a {user.Email}");
        });

        app.MapGet("/Notification/authorize", (HttpRequest r) => Authorize(r, "secretkey", "hub", config["NotificationHub:SecretKey"]));
        var hub = app.MapGroup("/Registration");
        hub.MapPost("/Register", (HttpRequest r, JsonObject device) =>
        {
            if (!Authorized(r, "hub"))
                return Results.Unauthorized();
            var handle = device["Handle"]?.GetValue<string>();
            if (string.IsNullOrEmpty(handle))
                return Results.BadRequest();
            var id = Guid.NewGuid().ToString("N");
            var tags = device["Tags"]?.AsArray().Select(t => t!.GetValue<string>()).ToArray() ?? [];
            registrations[id] = (handle, tags);
            Log("hub", $"Register {device["Platform"]} handle={handle} tags=[{string.Join(",", tags)}]: registration {id}");
            return Results.Json(new { RegistrationId = id, FcmRegistrationId = $"fcm:{handle}" });
        });
        hub.MapGet("/Unregister", (HttpRequest r, string registrationId) =>
        {
            if (!Authorized(r, "hub"))
                return Results.Unauthorized();
            var removed = registrations.TryRemove(registrationId, out _);
            Log("hub", $"Unregister {registrationId}: {(removed ? "removed" : "not found")}");
            return removed ? Results.Ok() : Results.NotFound();
        });
        hub.MapGet("/UnregisterByTag", (HttpRequest r, string tag) =>
        {
            if (!Authorized(r, "hub"))
                return Results.Unauthorized();
            var ids = registrations.Where(e => e.Value.Tags.Contains(tag)).Select(e => e.Key).ToList();
            ids.ForEach(id => registrations.TryRemove(id, out _));
            Log("hub", $"UnregisterByTag {tag}: {ids.Count} removed");
            return Results.Ok();
        });

        var backend = app.MapGroup("/api/notifications");
        backend.MapGet("/authorize", (HttpRequest r) => Authorize(r, "apikey", "backend", config["NotificationBackend:ApiKey"]));
        backend.MapPut("/installations", (HttpRequest r, JsonObject installation) =>
        {
            if (!Authorized(r, "backend"))
                return Results.Unauthorized();
            var id = installation["InstallationId"]?.GetValue<string>();
            var channel = installation["PushChannel"]?.GetValue<string>();
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(channel) || string.IsNullOrEmpty(installation["Platform"]?.GetValue<string>()))
                return Results.BadRequest();
            installations[id] = installation;
            Log("backend", $"installation {id} {installation["Platform"]} token={channel} tags={installation["Tags"]?.ToJsonString(new JsonSerializerOptions())}");
            return Results.Ok();
        });
        backend.MapDelete("/installations/{id}", (HttpRequest r, string id) =>
        {
            if (!Authorized(r, "backend"))
                return Results.Unauthorized();
            var removed = installations.TryRemove(id, out _);
            Log("backend", $"installation {id} deleted: {removed}");
            return Results.Ok();
        });

        return app;
    }

    private static void Log(string service, string message) => Console.WriteLine($"[{service}] {message}");

    /// <summary>What the servers keep in memory: tokens by service, hub registrations, installations.</summary>
    public sealed class Store
    {
        public ConcurrentDictionary<string, string> Tokens { get; } = new();
        public ConcurrentDictionary<string, (string Handle, string[] Tags)> Registrations { get; } = new();
        public ConcurrentDictionary<string, JsonObject> Installations { get; } = new();
    }

    private sealed record StoredUser(string Username, string Password, string Email, string Nif, JsonObject User);
}
