// Stand-in for the Android device: MAUI's Android host (MauiApplication, MauiAppCompatActivity,
// the Android lifecycle events) and the Resource class the Android build generates. They start
// the app the way MAUI does on Android, on the stand-in phone (Phone.cs).
using Android.App;
using Android.OS;
using Android.Runtime;
using Microsoft.Maui.LifecycleEvents;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        /// <summary>
        /// The handle and ownership are ignored, whereas MAUI passes them to the Java base class.
        /// </summary>
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
        {
        }

        public IServiceProvider Services { get; private set; } = null!;

        public IApplication Application { get; private set; } = null!;

        protected abstract MauiApp CreateMauiApp();

        /// <summary>
        /// Unlike MAUI on Android, no application lifecycle events (OnApplicationCreating,
        /// OnApplicationCreate) are raised here.
        /// </summary>
        public override void OnCreate()
        {
            var phone = Android.Phone.Current;
            phone.PrepareEssentials();
            var mauiApp = CreateMauiApp();
            IPlatformApplication.Current = this;
            Services = mauiApp.Services;
            Application = Services.GetRequiredService<IApplication>();
            ((Microsoft.Maui.Controls.Element)Application).Handler = phone.CreateHandler();
            base.OnCreate();
        }
    }

    public class MauiAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var services = IPlatformApplication.Current!.Services;
            foreach (var onCreate in services.GetRequiredService<ILifecycleEventService>()
                         .GetEventDelegates<AndroidLifecycle.OnCreate>(nameof(AndroidLifecycle.OnCreate)))
            {
                onCreate(this, savedInstanceState);
            }

            // MAUI on Android would make the window the activity's native content; here the phone
            // only shows it as text.
            var window = IPlatformApplication.Current.Application.CreateWindow(null);
            Android.Phone.Current.ShowWindow((Microsoft.Maui.Controls.Window)window);
        }

        internal void Create(Bundle? savedInstanceState) => OnCreate(savedInstanceState);

        internal void NewIntent(Android.Content.Intent intent) => OnNewIntent(intent);
    }
}

namespace Microsoft.Maui.LifecycleEvents
{
    public static class AndroidLifecycle
    {
        public delegate void OnCreate(Activity activity, Bundle? savedInstanceState);
    }

    public interface IAndroidLifecycleBuilder : ILifecycleBuilder
    {
    }

    public static class AndroidLifecycleExtensions
    {
        public static ILifecycleBuilder AddAndroid(this ILifecycleBuilder builder, Action<IAndroidLifecycleBuilder> configureDelegate)
        {
            configureDelegate(new AndroidLifecycleBuilder(builder));
            return builder;
        }

        public static IAndroidLifecycleBuilder OnCreate(this IAndroidLifecycleBuilder lifecycle, AndroidLifecycle.OnCreate del)
        {
            lifecycle.AddEvent(nameof(AndroidLifecycle.OnCreate), del);
            return lifecycle;
        }

        private sealed class AndroidLifecycleBuilder(ILifecycleBuilder builder) : IAndroidLifecycleBuilder
        {
            public void AddEvent<TDelegate>(string eventName, TDelegate action) where TDelegate : Delegate =>
                builder.AddEvent(eventName, action);
        }
    }
}

namespace OBVELOR
{
    /// <summary>The ids the Android build gives the app's resources.</summary>
    public partial class Resource
    {
        public static class Mipmap
        {
            public const int appicon = 0x7f0e0000;
        }
    }
}
