// Stand-in for the Android device: the AndroidX libraries (AppCompat, Core notifications,
// Credential Manager) that the app's Android code calls, backed by the stand-in phone (Phone.cs).
// Only the members the project's code calls.
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public const int PriorityMax = 2;

        public class Builder
        {
            private string? _channelId;
            private string? _title;
            private string? _text;
            private int _smallIcon;
            private PendingIntent? _contentIntent;
            private bool _autoCancel;

            public Builder(Context context, string channelId) => _channelId = channelId;

            public Builder SetContentTitle(string? title) { _title = title; return this; }
            public Builder SetContentText(string? text) { _text = text; return this; }
            public Builder SetSmallIcon(int icon) { _smallIcon = icon; return this; }
            public Builder SetChannelId(string channelId) { _channelId = channelId; return this; }
            public Builder SetContentIntent(PendingIntent? intent) { _contentIntent = intent; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _autoCancel = autoCancel; return this; }

            /// <summary>Only Android 7 and older read the priority; this phone runs Android 13.</summary>
            public Builder SetPriority(int priority) => this;

            public Notification Build() => new()
            {
                ChannelId = _channelId,
                Title = _title,
                Text = _text,
                SmallIcon = _smallIcon,
                ContentIntent = _contentIntent,
                AutoCancel = _autoCancel,
            };
        }
    }

    public sealed class NotificationManagerCompat
    {
        private NotificationManagerCompat()
        {
        }

        public static NotificationManagerCompat From(Context context) => new();

        /// <summary>Posts the notification to the phone's shade, as long as its channel exists.</summary>
        public void Notify(int id, Notification notification) => Android.Phone.Current.Notify(id, notification);
    }
}

namespace AndroidX.Credentials
{
    public abstract class Credential : Java.Lang.Object
    {
        protected Credential(string type, Bundle data)
        {
            Type = type;
            Data = data;
        }

        public string Type { get; }
        public Bundle Data { get; }
    }

    public class CustomCredential : Credential
    {
        public CustomCredential(string type, Bundle data) : base(type, data)
        {
        }
    }

    public abstract class CredentialOption : Java.Lang.Object
    {
    }

    public sealed class GetCredentialRequest : Java.Lang.Object
    {
        private GetCredentialRequest(IReadOnlyList<CredentialOption> options) => CredentialOptions = options;

        public IReadOnlyList<CredentialOption> CredentialOptions { get; }

        public sealed class Builder
        {
            private readonly List<CredentialOption> _options = new();

            public Builder AddCredentialOption(CredentialOption option)
            {
                _options.Add(option);
                return this;
            }

            /// <summary>
            /// An empty option list is accepted here; AndroidX's GetCredentialRequest rejects a
            /// request with no credential options.
            /// </summary>
            public GetCredentialRequest Build() => new(_options);
        }
    }

    public sealed class GetCredentialResponse : Java.Lang.Object
    {
        public GetCredentialResponse(Credential credential) => Credential = credential;

        public Credential Credential { get; }
    }

    /// <summary>
    /// The phone's Credential Manager: answers a Google ID request with the Google account signed in
    /// on the phone (DEVICE_GOOGLE_ACCOUNT), and with Android's no-credential error when there is none.
    /// </summary>
    public sealed class CredentialManager
    {
        private CredentialManager()
        {
        }

        public static CredentialManager Create(Context context) => new();

        /// <summary>
        /// No account chooser is shown here. The answer comes at once from CredentialAnswer or from
        /// the phone's account, whereas on Android the user picks an account or dismisses the
        /// sheet.
        /// </summary>
        public Task<GetCredentialResponse> GetCredentialAsync(Context context, GetCredentialRequest request)
        {
            var phone = Android.Phone.Current;
            if (phone.CredentialAnswer is { } answer)
                return Task.FromResult(new GetCredentialResponse(answer()));

            var wantsGoogleId = request.CredentialOptions.Any(o => o is Xamarin.GoogleAndroid.Libraries.Identity.GoogleId.GetGoogleIdOption);
            if (!wantsGoogleId || phone.GoogleAccount is not { } account)
                throw new Exceptions.NoCredentialException("No credentials available");

            return Task.FromResult(new GetCredentialResponse(
                Xamarin.GoogleAndroid.Libraries.Identity.GoogleId.GoogleIdTokenCredential.ForAccount(account)));
        }
    }
}

namespace AndroidX.Credentials.Exceptions
{
    public class GetCredentialException : Java.Lang.Exception
    {
        protected GetCredentialException(string javaClass, string? message) : base(javaClass, message)
        {
        }
    }

    public sealed class NoCredentialException : GetCredentialException
    {
        public NoCredentialException(string? message)
            : base("androidx.credentials.exceptions.NoCredentialException", message)
        {
        }
    }

    public sealed class GetCredentialCancellationException : GetCredentialException
    {
        public GetCredentialCancellationException(string? message)
            : base("androidx.credentials.exceptions.GetCredentialCancellationException", message)
        {
        }
    }
}
