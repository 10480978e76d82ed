using Android;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Servers;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OBVELOR.Tests;

/// <summary>The stand-in servers, started once in this process, and a fresh phone for each test.</summary>
internal static class Harness
{
    private static readonly WebApplication Server;

    static Harness()
    {
        Environment.SetEnvironmentVariable("ALDENO_WEBAPI_URL", "http://localhost:5201/api/Zenvano/");
        Environment.SetEnvironmentVariable("IXDANOR_NOTIFICATION_HUB_URL", "http://localhost:5201/");
        Environment.SetEnvironmentVariable("SMTP_HOST", "127.0.0.1");
        Server = StubServers.Create(["--urls", "http://localhost:5201"]);
        // Blocks until the server is listening, so the first test's calls find it running.
        Server.StartAsync().GetAwaiter().GetResult();
    }

    /// <summary>
    /// Store is a singleton in the server's services, so this is the same instance the endpoints
    /// write to.
    /// </summary>
    public static StubServers.Store Store => Server.Services.GetRequiredService<StubServers.Store>();

    public static Phone StartPhone(string? googleAccount = null, string? dataDir = null)
    {
        // Without a dataDir, each phone gets a new temporary directory, so saved login data does
        // not carry over between tests.
        var phone = new Phone(dataDir ?? Directory.CreateTempSubdirectory("phone").FullName, googleAccount, TextWriter.Null);
        phone.Start();
        return phone;
    }

    public static void Login(this Phone phone, string username, string password)
    {
        phone.Do($"type Usuario {username}");
        phone.Do($"type Contraseña {password}");
        phone.Do("tap Acceder");
    }
}
