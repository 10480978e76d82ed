namespace OBVELOR.Platforms.Android.Helpers;

/// <summary>
/// The notification hub's registration ids, kept in the app's preferences.
/// </summary>
public static class SettingsHelper
{
    public static string RegistrationId
    {
        get => Preferences.Default.Get(nameof(RegistrationId), string.Empty);
        set => Preferences.Default.Set(nameof(RegistrationId), value);
    }

    public static string FcmRegistrationId
    {
        get => Preferences.Default.Get(nameof(FcmRegistrationId), string.Empty);
        set => Preferences.Default.Set(nameof(FcmRegistrationId), value);
    }
}
