/*
 * Firebase messaging service for Android. When a new token arrives, it stores the token on the
 * device installation service and starts a registration refresh. When a message with a
 * notification payload arrives, it shows a local notification that opens MainActivity, with the
 * message data as intent extras. Both services are resolved lazily from the MAUI app's service
 * provider and cached after the first success.
 */
namespace OBVELOR.Platforms.Android.AndroidServices;

using System;
using System.Collections.Generic;
using global::Android.App;
using global::Android.Content;
using AndroidX.Core.App;
using Firebase.Messaging;
using OBVELOR.Platforms.Android.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;

[Service(Exported = false)]
[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
public class PushNotificationFirebaseMessagingService : FirebaseMessagingService {
    private INotificationRegistrationService? _notificationRegistrationService;
    // If the app or the service is missing, the throw happens before assignment, so the field
    // stays null and the next access tries again.
    private INotificationRegistrationService NotificationRegistrationService
        => this._notificationRegistrationService ??= IPlatformApplication.Current?.Services.GetService<INotificationRegistrationService>()
            ?? throw new InvalidOperationException($"Service {nameof(INotificationRegistrationService)} not found.");

    private IDeviceInstallationService? _deviceInstallationService;
    // Same lazy, cached resolution as above: a failed lookup throws and leaves the field null.
    private IDeviceInstallationService DeviceInstallationService
        => this._deviceInstallationService ??= IPlatformApplication.Current?.Services.GetService<IDeviceInstallationService>()
            ?? throw new InvalidOperationException($"Service {nameof(IDeviceInstallationService)} not found.");

    public override void OnNewToken(string token) {
        try {
            this.DeviceInstallationService.Token = token;

            // The refresh is not awaited, so OnNewToken returns at once. Rethrowing inside the
            // continuation only faults the continuation task, which nothing observes, so a failure
            // never reaches this method's catch.
            this.NotificationRegistrationService.RefreshRegistrationAsync().ContinueWith(task => {
                if (task.IsFaulted) {
                    throw task.Exception!;
                }
            });
        } catch (Exception) {
            throw;
        }
    }

    public override void OnMessageReceived(RemoteMessage message) {
        try {
            base.OnMessageReceived(message);

            var notification = message.GetNotification();
            // Data-only messages carry no notification payload and show nothing.
            if (notification is not null) {
                // Body and Title are only asserted non-null, so null values pass on to the builder
                // as they are.
                this.SendNotification(notification.Body!, notification.Title!, message.Data);
            }
        } catch (Exception) {
            throw;
        }
    }

    private void SendNotification(string messageBody, string title, IDictionary<string, string> data) {
        try {
            var intent = new Intent(this, typeof(MainActivity));
            // ClearTop together with SingleTop makes a running MainActivity receive the intent
            // instead of a new instance being created.
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.SingleTop);

            // Every data entry becomes a string extra, so MainActivity can read the message data
            // from the launch intent.
            foreach (var key in data.Keys) {
                intent.PutExtra(key, data[key]);
            }

            // Android 12 and later require a mutability flag. OneShot lets the intent be sent only
            // once; UpdateCurrent gives a pending intent not yet sent this message's data.
            var pendingIntent = PendingIntent.GetActivity(
                this,
                MainActivity.NotificationID,
                intent,
                PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

            // On Android 8 and later the notification shows only if a channel with Channel_ID
            // exists. SetAutoCancel removes the notification once it is tapped.
            var notificationBuilder = new NotificationCompat.Builder(this, MainActivity.Channel_ID)
                .SetContentTitle(title)
                .SetSmallIcon(Resource.Mipmap.appicon) //Se añadio icono de la app
                .SetContentText(messageBody)
                .SetChannelId(MainActivity.Channel_ID)
                .SetContentIntent(pendingIntent)
                .SetAutoCancel(true)
                .SetPriority(NotificationCompat.PriorityMax); //Se asigno prioridad a la notificación

            var notificationManager = NotificationManagerCompat.From(this);
            // Reusing the fixed NotificationID means each new notification replaces the previous
            // one rather than stacking.
            notificationManager.Notify(MainActivity.NotificationID, notificationBuilder.Build());
        } catch (Exception) {
            throw;
        }
    }
}
