// Stand-in for the Android device: the Android platform types (Android.App, Android.Content,
// Android.OS, Android.Provider, Android.Runtime) that the app's Android code calls, backed by the
// stand-in phone (Phone.cs). Only the members the project's code calls.
using Android.Content;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer,
        TransferLocalRef,
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple,
        SingleTop,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000,
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        /// <summary>
        /// Any other name gives null in this stub, whereas Android returns the matching system
        /// service, such as the alarm or connectivity manager.
        /// </summary>
        public virtual Java.Lang.Object? GetSystemService(string name) =>
            name == NotificationService ? Phone.Current.NotificationManager : null;
    }

    public class ContextWrapper : Context
    {
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        SingleTop = 0x20000000,
        ClearTop = 0x4000000,
    }

    public class Intent : Java.Lang.Object
    {
        private readonly Dictionary<string, string?> _extras = new();

        public Intent(Context packageContext, Type type) => Component = type;

        public Type Component { get; }

        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string? value)
        {
            _extras[name] = value;
            return this;
        }

        public bool HasExtra(string name) => _extras.ContainsKey(name);

        public string? GetStringExtra(string name) => _extras.TryGetValue(name, out var value) ? value : null;
    }
}

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, string?> _values = new();

        public void PutString(string key, string? value) => _values[key] = value;

        public string? GetString(string key) => _values.TryGetValue(key, out var value) ? value : null;
    }

    public enum BuildVersionCodes
    {
        O = 26,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The stand-in phone runs Android 13.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// Only the Android id is answered here; any other setting name gives null, where
            /// Android returns that setting's stored value.
            /// </summary>
            public static string? GetString(ContentResolver? resolver, string name) =>
                name == AndroidId ? Phone.Current.AndroidId : null;
        }
    }
}

namespace Android.Net.Http
{
}

namespace Android.AdServices.AppSetIds
{
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;

        public string[] Actions { get; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public class Application : ContextWrapper
    {
        /// <summary>The application context of the running app.</summary>
        public static Context Context => Phone.Current.Application;

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : ContextWrapper
    {
        /// <summary>The intent that started the activity.</summary>
        public Intent? Intent { get; set; }

        protected virtual void OnCreate(Android.OS.Bundle? savedInstanceState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        protected virtual void OnNewIntent(Intent? intent)
        {
        }
    }

    public class Service : ContextWrapper
    {
    }

    public enum NotificationImportance
    {
        Default = 3,
        High = 4,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string? Description { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal Dictionary<string, NotificationChannel> Channels { get; } = new();

        /// <summary>
        /// A channel with an existing id is replaced whole here, importance included. Android keeps
        /// the existing channel, updates only its name and description, and may at most lower its
        /// importance.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) => Channels[channel.Id] = channel;
    }

    public class Notification : Java.Lang.Object
    {
        internal string? ChannelId { get; init; }
        internal string? Title { get; init; }
        internal string? Text { get; init; }
        internal int SmallIcon { get; init; }
        internal PendingIntent? ContentIntent { get; init; }
        internal bool AutoCancel { get; init; }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        UpdateCurrent = 0x8000000,
        Immutable = 0x4000000,
    }

    public class PendingIntent : Java.Lang.Object
    {
        private readonly (int, Type) _key;
        private bool _canceled;

        private PendingIntent((int, Type) key, Intent intent, PendingIntentFlags flags)
        {
            _key = key;
            Intent = intent;
            Flags = flags;
        }

        internal Intent Intent { get; private set; }
        internal PendingIntentFlags Flags { get; }

        /// <summary>
        /// As on Android: the phone keeps one pending intent a request code and activity (extras
        /// don't tell intents apart) and hands it back, with the new extras only on UpdateCurrent.
        /// </summary>
        public static PendingIntent GetActivity(Context? context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var key = (requestCode, intent.Component);
            if (Phone.Current.PendingIntents.TryGetValue(key, out var pending))
            {
                if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                    pending.Intent = intent;
                return pending;
            }

            return Phone.Current.PendingIntents[key] = new PendingIntent(key, intent, flags);
        }

        /// <summary>The intent to start, or null once a OneShot pending intent has been sent.</summary>
        internal Intent? Send()
        {
            // Sending a canceled pending intent gives null in this stub; Android throws
            // PendingIntent.CanceledException.
            if (_canceled)
                return null;
            if (Flags.HasFlag(PendingIntentFlags.OneShot))
            {
                _canceled = true;
                Phone.Current.PendingIntents.Remove(_key);
            }

            return Intent;
        }
    }
}
