/*
 * Builds the record the push backend needs for this phone: the Android id as installation id, the
 * "fcm" platform, the Firebase token held in Token, and the caller's tags. GetDeviceInstallation
 * needs Google Play services and a non-blank Token, so a caller must store the token before asking
 * for the record.
 */
namespace OBVELOR.Platforms.Android.AndroidServices;

using System;
using System.Linq;
using global::Android.Gms.Common;
using OBVELOR.Models.Notifications;
using OBVELOR.Platforms.Android.Contracts;
using static global::Android.Provider.Settings;

/// <summary>
/// The phone's side of the push registration: its Firebase token and its Android id.
/// </summary>
public class DeviceInstallationService : IDeviceInstallationService {
    public string Token { get; set; } = string.Empty;

    public bool NotificationsSupported
        => GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(global::Android.App.Application.Context) == ConnectionResult.Success;

    public string GetDeviceId()
        => Secure.GetString(global::Android.App.Application.Context.ContentResolver, Secure.AndroidId)!;

    /// <summary>
    /// Each call builds a new record, and the tags are copied into a list, so changing the array
    /// afterwards doesn't reach the record.
    /// </summary>
    public DeviceInstallation GetDeviceInstallation(params string[] tags) {
        if (!this.NotificationsSupported) {
            throw new InvalidOperationException("Google Play services are not available on this device.");
        }

        if (string.IsNullOrWhiteSpace(this.Token)) {
            throw new InvalidOperationException("Unable to resolve token for FCM.");
        }

        return new DeviceInstallation {
            InstallationId = this.GetDeviceId(),
            Platform = "fcm",
            PushChannel = this.Token,
            Tags = tags.ToList(),
        };
    }
}
