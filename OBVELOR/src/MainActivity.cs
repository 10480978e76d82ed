/*
 * Android entry activity that connects platform events to the shared app services. On creation it
 * requests a Firebase messaging token when notifications are supported, with itself registered to
 * receive it through OnSuccess. It then creates the notification channel and handles any action
 * carried by the launching intent. Because the activity is single-top, later intents arrive
 * through OnNewIntent instead. Result code 1 from another activity triggers the Google login on
 * LoginViewModel.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Firebase.Messaging;
using Java.Util;
using Microsoft.Maui.Controls;
using Java.Interop;
using AndroidX.Core.App;
using Android.Provider;
using OBVELOR.Platforms.Android.Contracts;
using OBVELOR.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using OBVELOR.Views;
using AndroidX.AppCompat.App;

namespace OBVELOR;

[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true,
    LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop,
    ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize
                         | global::Android.Content.PM.ConfigChanges.Orientation
                         | global::Android.Content.PM.ConfigChanges.UiMode
                         | global::Android.Content.PM.ConfigChanges.ScreenLayout
                         | global::Android.Content.PM.ConfigChanges.SmallestScreenSize
                         | global::Android.Content.PM.ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity, global::Android.Gms.Tasks.IOnSuccessListener
{
    private IPushNotificationActionService? _notificationActionService;
    private IDeviceInstallationService? _deviceInstallationService;

    /// <summary>
    /// Channel id used when creating the channel; on Android 8 and later, notifications must
    /// reference an existing channel.
    /// </summary>
    internal static readonly string Channel_ID = "ZenvanoNotificationChannel";
    internal static readonly int NotificationID = 101;

    /// <summary>
    /// Resolved from the MAUI container on first use and then cached; throws if the app or the
    /// service is not available yet.
    /// </summary>
    private IPushNotificationActionService NotificationActionService => _notificationActionService
        ??= IPlatformApplication.Current?.Services.GetService<IPushNotificationActionService>()
        ?? throw new InvalidOperationException("Service not found");

    private IDeviceInstallationService DeviceInstallationService => _deviceInstallationService
        ??= IPlatformApplication.Current?.Services.GetService<IDeviceInstallationService>()
        ?? throw new InvalidOperationException("Service not found");

    protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
    {
        try
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == 1)
            {
                // LoginViewModel is registered as transient, so this resolves a new instance
                // rather than the one bound to the visible page.
                var ViewModel = IPlatformApplication.Current?.Services.GetService<LoginViewModel>();

                if (ViewModel != null)
                {
                    await ViewModel.LoginConGoogle();
                }
            }
        }
        catch (Exception)
        {
            throw;
        }

    }

    /// <summary>
    /// Callback for the Firebase GetToken task. The result is converted to a string and stored on
    /// the device installation service, or null is stored if there is no result.
    /// </summary>
    public void OnSuccess(Java.Lang.Object? result)
    {
        try
        {
            // Obtener el token directamente
            DeviceInstallationService.Token = result?.ToString();
        }
        catch (Exception)
        {
            throw;
        }
    }

    protected override void OnNewIntent(Intent? intent)
    {
        try
        {
            base.OnNewIntent(intent);
            if (intent != null)
            {
                ProcessNotificationsAction(intent);
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Forwards the intent's non-empty "action" extra to the action service, which raises the event
    /// that App uses to navigate. All exceptions here are swallowed.
    /// </summary>
    private void ProcessNotificationsAction(Intent? intent)
    {
        try
        {
            if (intent != null && intent.HasExtra("action"))
            {
                var action = intent.GetStringExtra("action");
                if (!string.IsNullOrEmpty(action))
                {
                    NotificationActionService.TriggerAction(action);
                }
            }

        }
        catch (Exception) { }



    }


    protected override void OnCreate(Bundle? savedInstanceState)
    {
        
        try
        {
            base.OnCreate(savedInstanceState);

            // The token request is asynchronous; its result arrives later through OnSuccess.
            if (DeviceInstallationService.NotificationsSupported)
            {
                FirebaseMessaging.Instance.GetToken().AddOnSuccessListener(this);
            }
            CreateNotificationChannel();
            ProcessNotificationsAction(Intent);
        }
        catch (Exception)
        {
            throw;
        }

    }

    private void CreateNotificationChannel()
    {
        try
        {
            // Channels exist only from API 26 (Android O); on older versions nothing is created.
            if (global::Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var channel = new NotificationChannel(Channel_ID, "Notification Channel", NotificationImportance.Default)
                {
                    Description = "Channel for notifications"
                };

                var notificationManager = (NotificationManager?)GetSystemService(NotificationService);
                notificationManager?.CreateNotificationChannel(channel);
            }
        }
        catch (Exception)
        {
            throw;
            
        }

    }
}
