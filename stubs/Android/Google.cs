// Stand-in for the Android device: Google Play services, Firebase Cloud Messaging and Google
// sign-in's ID credential, as the phone's Google services answer them (Phone.cs). Only the
// members the project's code calls.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Android.Content;
using Android.OS;

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener
    {
        void OnSuccess(Java.Lang.Object? result);
    }

    /// <summary>A finished Play services task; success listeners run on the main thread.</summary>
    public sealed class Task : Java.Lang.Object
    {
        internal Task(Java.Lang.Object? result) => Result = result;

        public Java.Lang.Object? Result { get; }

        /// <summary>
        /// Every task here has already succeeded, so the listener is always posted. Play services
        /// tasks can also fail, in which case success listeners don't run, or finish later.
        /// </summary>
        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            Phone.Current.Post(() => listener.OnSuccess(Result));
            return this;
        }
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public sealed class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new();

        /// <summary>The stand-in phone comes with Google Play services.</summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
    }
}

namespace Firebase
{
    public sealed class FirebaseApp : Java.Lang.Object
    {
        internal static FirebaseApp? Default { get; set; }

        /// <summary>Initializes the default app once; later calls give null, as on Android.</summary>
        public static FirebaseApp? InitializeApp(Context context)
        {
            if (Default is not null)
                return null;
            return Default = new FirebaseApp();
        }
    }
}

namespace Firebase.Messaging
{
    public sealed class FirebaseMessaging
    {
        private FirebaseMessaging()
        {
        }

        /// <summary>
        /// Each read builds a new object here; Android's FirebaseMessaging.getInstance returns the
        /// single instance of the default app.
        /// </summary>
        public static FirebaseMessaging Instance => FirebaseApp.Default is null
            ? throw new InvalidOperationException("Default FirebaseApp is not initialized in this process.")
            : new FirebaseMessaging();

        /// <summary>The phone's registration token, made once per phone.</summary>
        public Android.Gms.Tasks.Task GetToken() => new(new Java.Lang.String(Android.Phone.Current.FirebaseToken));
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnNewToken(string token)
        {
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    public sealed class RemoteMessage : Java.Lang.Object
    {
        private readonly Notification? _notification;

        public RemoteMessage(Notification? notification, IDictionary<string, string> data)
        {
            _notification = notification;
            Data = data;
        }

        public IDictionary<string, string> Data { get; }

        public Notification? GetNotification() => _notification;

        public sealed class Notification : Java.Lang.Object
        {
            public Notification(string? title, string? body)
            {
                Title = title;
                Body = body;
            }

            public string? Title { get; }
            public string? Body { get; }
        }
    }
}

namespace Xamarin.GoogleAndroid.Libraries.Identity.GoogleId
{
    public sealed class GetGoogleIdOption : AndroidX.Credentials.CredentialOption
    {
        private GetGoogleIdOption()
        {
        }

        public sealed class Builder
        {
            /// <summary>
            /// The filter is ignored here. Google's option with true offers only accounts already
            /// authorized for the app.
            /// </summary>
            public Builder SetFilterByAuthorizedAccounts(bool filter) => this;

            public GetGoogleIdOption Build() => new();
        }
    }

    public sealed class GoogleIdTokenParsingException : Java.Lang.Exception
    {
        public GoogleIdTokenParsingException(string message)
            : base("com.google.android.libraries.identity.googleid.GoogleIdTokenParsingException", message)
        {
        }
    }

    public sealed class GoogleIdTokenCredential : AndroidX.Credentials.CustomCredential
    {
        public const string TypeGoogleIdTokenCredential = "com.google.android.libraries.identity.googleid.TYPE_GOOGLE_ID_TOKEN_CREDENTIAL";

        private GoogleIdTokenCredential(Bundle data) : base(TypeGoogleIdTokenCredential, data)
        {
        }

        public string Id => Data.GetString("id")!;
        public string IdToken => Data.GetString("id_token")!;
        public string? DisplayName => Data.GetString("display_name");
        public string? GivenName => Data.GetString("given_name");
        public string? FamilyName => Data.GetString("family_name");

        public static GoogleIdTokenCredential CreateFrom(Bundle data)
        {
            if (string.IsNullOrEmpty(data.GetString("id")) || string.IsNullOrEmpty(data.GetString("id_token")))
                throw new GoogleIdTokenParsingException("The bundle holds no Google ID token.");
            return new GoogleIdTokenCredential(data);
        }

        /// <summary>
        /// The credential of the account signed in on the phone, "email|Full Name". Its ID token is
        /// an unsigned JWT whose subject is a stable number made from the e-mail.
        /// </summary>
        internal static GoogleIdTokenCredential ForAccount(string account)
        {
            var parts = account.Split('|', 2);
            var email = parts[0].Trim();
            var fullName = parts.Length > 1 ? parts[1].Trim() : email;
            var names = fullName.Split(' ', 2);
            var subject = BitConverter.ToUInt64(SHA256.HashData(Encoding.UTF8.GetBytes(email))) % 1_000_000_000_000_000_000;
            var payload = JsonSerializer.Serialize(new { sub = subject.ToString(), email, name = fullName });

            var data = new Bundle();
            data.PutString("id", email);
            data.PutString("id_token", $"{Base64Url("{\"alg\":\"none\",\"typ\":\"JWT\"}")}.{Base64Url(payload)}.");
            data.PutString("display_name", fullName);
            data.PutString("given_name", names[0]);
            data.PutString("family_name", names.Length > 1 ? names[1] : null);
            return new GoogleIdTokenCredential(data);
        }

        private static string Base64Url(string text) =>
            Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}
