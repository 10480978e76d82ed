/*
 * Sets up the application object: it keeps the DI container in a static field, subscribes to
 * push-notification actions and opens the shell in a new window. Each action's URL is sent to the
 * RedirectView page on the main thread.
 */
using OBVELOR.Platforms.Android.Contracts;
using OBVELOR.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Android.AdServices.AppSetIds;
using Microsoft.Maui.Controls.Shapes;

namespace OBVELOR
{
    public partial class App : Application
    {
        public static IServiceProvider? Services;
        private readonly IPushNotificationActionService _actionService;

        public App(IServiceProvider provider, IPushNotificationActionService service)
        {
            InitializeComponent();
            Services = provider;
            _actionService = service;


             _actionService.ActionTriggered += NotificationActionTriggered;

        }

        private void NotificationActionTriggered(object? sender, string url)
        {
            // Shell navigation is queued on the main thread whichever thread raised the event, and
            // failures are only written to the console.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // The URL is escaped so that characters such as & or ? stay inside the single
                    // url query parameter; for example a&b becomes a%26b.
                    await Shell.Current.GoToAsync($"RedirectView?url={Uri.EscapeDataString(url)}");
                }
                catch (Exception e)
                {
                    Console.WriteLine($"Error opening browser: {e.Message}");
                }
            });
        }



        protected override Window CreateWindow(IActivationState? activationState)
        {
            return new Window(new AppShell()); 
        }
    }

    

}
