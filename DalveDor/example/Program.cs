// The DalveDor library's example: signs a user in through the Aldeno Web API, then registers a
// device on the notification hub and removes it again, printing each result.
// Usage: dotnet run -- <username> <password> [handle]   (settings as for the app: ALDENO_WEBAPI_URL,
// IXDANOR_NOTIFICATION_HUB_URL, SMTP_HOST; the keys: ALDENO_SECRET_KEY, IXDANOR_SECRET_KEY)
using DalveDor.Services;
using Newtonsoft.Json;

if (args.Length < 2)
{
    Console.WriteLine("Usage: DalveDor.Example <username> <password> [handle]");
    return 1;
}

var handle = args.Length > 2 ? args[2] : "example-device-handle";
var emailService = new EmailService();

var aldeno = new AldenoWebApiService(emailService);
var inicializado = await aldeno.InicializaAsync(Environment.GetEnvironmentVariable("ALDENO_SECRET_KEY") ?? "YOUR_SECRET_KEY");
Console.WriteLine($"Aldeno InicializaAsync: {inicializado}");
var usuario = await aldeno.AutenticaUsuario(args[0], args[1]);
Console.WriteLine($"Aldeno AutenticaUsuario {args[0]}: {JsonConvert.SerializeObject(usuario)}");

var hub = new IxdanorNotificationWebApiService(emailService);
Console.WriteLine($"Hub Inicializa: {hub.Inicializa(Environment.GetEnvironmentVariable("IXDANOR_SECRET_KEY") ?? "HUB_SECRET_KEY")}");
var tag = usuario?.codOperario ?? args[0];
var registro = hub.Register(new DeviceRegistration { Platform = "fcm", Handle = handle, Tags = new[] { tag } });
Console.WriteLine($"Hub Register: {JsonConvert.SerializeObject(registro)}");
if (registro != null)
    Console.WriteLine($"Hub Unregister {registro.RegistrationId}: {hub.Unregister(registro.RegistrationId)}");
Console.WriteLine($"Hub UnregisterByTag {tag}: {hub.UnregisterByTag(tag)}");
return 0;
