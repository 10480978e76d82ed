/*
 * Declares async device registration with a token and tags, deregistration, refresh and fetching
 * an authorization token.
 */
namespace OBVELOR.Platforms.Android.Contracts;

public interface INotificationRegistrationService
{
    Task DeregisterDeviceAsync();
    Task RegisterDeviceAsync(string token, params string[] tags);
    Task RefreshRegistrationAsync();

    Task<string> DameTokenAuthorization();
}
