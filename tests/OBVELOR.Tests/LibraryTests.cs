using DalveDor.Services;

namespace OBVELOR.Tests;

/// <summary>The DalveDor library's clients against the stand-in servers.</summary>
public class LibraryTests
{
    [Fact]
    public async Task InicializaAsyncWithAWrongKeyGetsFalseAndSetsNoToken()
    {
        // Reading Store runs Harness's static constructor, so the server is running and the URL
        // variables are set before the client is built.
        _ = Harness.Store;
        var service = new AldenoWebApiService(null);

        Assert.False(await service.InicializaAsync("WRONG_KEY"));
        Assert.Null(service.TokenAuth);
    }

    [Fact]
    public void HubClientRegistersAndUnregistersADevice()
    {
        var registrations = Harness.Store.Registrations;
        var hub = new IxdanorNotificationWebApiService(null);
        Assert.True(hub.Inicializa("HUB_SECRET_KEY"));

        var count = registrations.Count;
        Assert.Null(hub.Register(new DeviceRegistration { Platform = "fcm", Handle = "" }));
        Assert.Equal(count, registrations.Count);

        var registration = hub.Register(new DeviceRegistration { Platform = "fcm", Handle = "handle-1", Tags = ["uno"] });
        Assert.Equal(["uno"], registrations[registration.RegistrationId].Tags);
        hub.Unregister(registration.RegistrationId);
        Assert.False(registrations.ContainsKey(registration.RegistrationId));

        var tagged = hub.Register(new DeviceRegistration { Platform = "fcm", Handle = "handle-2", Tags = ["dos"] });
        Assert.True(hub.UnregisterByTag("dos"));
        Assert.False(registrations.ContainsKey(tagged.RegistrationId));
    }
}
