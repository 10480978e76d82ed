/*
 * Holds a settable push token, reports whether notifications are supported, gives a device id and
 * builds a device installation from tags.
 */
using OBVELOR.Models.Notifications;

namespace OBVELOR.Platforms.Android.Contracts;

public interface IDeviceInstallationService
{
    string Token { get; set; }
    bool NotificationsSupported { get; }
    string GetDeviceId();
    DeviceInstallation GetDeviceInstallation(params string[] tags);
}
