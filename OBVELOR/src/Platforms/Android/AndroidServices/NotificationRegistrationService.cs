/*
 * Talks to the notification backend over HTTP. Every PUT or DELETE first fetches an authorization
 * token with the api key and sends it in a TokenAuth header, so each operation costs two round
 * trips. RegisterDeviceAsync stores the token and tags it registered in secure storage.
 * RefreshRegistrationAsync and DeregisterDeviceAsync read that stored pair: the first registers
 * again when the token has changed, and the second deletes the installation by Android id and
 * clears the pair.
 */
namespace OBVELOR.Platforms.Android.AndroidServices;

using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using OBVELOR.Platforms.Android.Contracts;

/// <summary>
/// Registers the device's installation with the notification backend, and keeps the token and tags
/// it registered in secure storage so that a new Firebase token can be registered again.
/// </summary>
public class NotificationRegistrationService : INotificationRegistrationService {
    private const string AuthorizeUrl = "api/notifications/authorize";
    private const string InstallationsUrl = "api/notifications/installations";
    private const string CachedDeviceTokenKey = "cached_device_token";
    private const string CachedTagsKey = "cached_tags";

    /// <summary>
    /// The paths are appended by plain concatenation, so the base has to end in "/" for them to
    /// join.
    /// </summary>
    private readonly string _baseApiUrl;
    private readonly string _apiKey;
    private readonly HttpClient _client = new HttpClient();
    private IDeviceInstallationService? _deviceInstallationService;

    public NotificationRegistrationService(string baseApiUri, string apiKey) {
        this._baseApiUrl = baseApiUri;
        this._apiKey = apiKey;
    }

    /// <summary>
    /// Looked up on first use and then kept. A failed lookup throws before anything is assigned, so
    /// the next access tries the lookup again.
    /// </summary>
    private IDeviceInstallationService DeviceInstallationService
        => this._deviceInstallationService ??= IPlatformApplication.Current?.Services.GetService<IDeviceInstallationService>()
            ?? throw new InvalidOperationException($"Service {nameof(IDeviceInstallationService)} not found.");

    public async Task<string> DameTokenAuthorization() {
        using var request = new HttpRequestMessage(HttpMethod.Get, this._baseApiUrl + AuthorizeUrl);
        request.Headers.Add("apikey", this._apiKey);
        var response = await this._client.SendAsync(request);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync();
    }

    public async Task RegisterDeviceAsync(string token, params string[] tags) {
        var installation = this.DeviceInstallationService.GetDeviceInstallation(tags);
        // GetDeviceInstallation still throws if the service's own Token is blank; the token passed
        // in then replaces it in the record sent.
        installation.PushChannel = token;
        await this.SendAsync(HttpMethod.Put, InstallationsUrl, JsonSerializer.Serialize(installation));

        // Reached only after the PUT succeeded, because a failed send throws first and leaves the
        // earlier cache as it was.
        await SecureStorage.Default.SetAsync(CachedDeviceTokenKey, token);
        await SecureStorage.Default.SetAsync(CachedTagsKey, JsonSerializer.Serialize(tags));
    }

    /// <summary>
    /// Registers again, with the kept tags, when the device was registered and its token has changed.
    /// </summary>
    public async Task RefreshRegistrationAsync() {
        var cachedToken = await SecureStorage.Default.GetAsync(CachedDeviceTokenKey);
        var serializedTags = await SecureStorage.Default.GetAsync(CachedTagsKey);
        var token = this.DeviceInstallationService.Token;
        // Example: cached "A" and current "B" registers "B" with the cached tags. A cached "A"
        // with current "A", or an empty cache (never registered, or deregistered), returns without
        // a request.
        if (string.IsNullOrWhiteSpace(cachedToken) || string.IsNullOrWhiteSpace(serializedTags)
            || string.IsNullOrWhiteSpace(token) || cachedToken == token) {
            return;
        }

        await this.RegisterDeviceAsync(token, JsonSerializer.Deserialize<string[]>(serializedTags)!);
    }

    public async Task DeregisterDeviceAsync() {
        if (await SecureStorage.Default.GetAsync(CachedDeviceTokenKey) is null) {
            return;
        }

        await this.SendAsync(HttpMethod.Delete, $"{InstallationsUrl}/{this.DeviceInstallationService.GetDeviceId()}");
        // The cache is cleared only after the backend accepted the DELETE, so a failed call can be
        // retried.
        SecureStorage.Default.Remove(CachedDeviceTokenKey);
        SecureStorage.Default.Remove(CachedTagsKey);
    }

    private async Task SendAsync(HttpMethod method, string path, string? json = null) {
        using var request = new HttpRequestMessage(method, this._baseApiUrl + path);
        request.Headers.Add("TokenAuth", await this.DameTokenAuthorization());
        if (json is not null) {
            request.Content = new StringContent(json, Encoding.UTF8, "application/json");
        }

        var response = await this._client.SendAsync(request);
        response.EnsureSuccessStatusCode();
    }
}
