/*
 * Builds the MAUI app: it registers the App class, view models, views and services in the
 * container, adds two fonts and initializes Firebase when an Android activity is created. The App
 * constructor and MainActivity later take their services from this container.
 */
using DalveDor.Contracts;
using DalveDor.Services;
using OBVELOR.Platforms.Android.AndroidServices;
using OBVELOR.Platforms.Android.Contracts;
using OBVELOR.Services;
using OBVELOR.Services.SocialLoginServices.GoogleLoginServices;
using OBVELOR.ViewModels;
using OBVELOR.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;
using Microsoft.Maui.Storage;
using OBVELOR.Platforms.Android.SocialLogins.GoogleLogin;
namespace OBVELOR;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();

		builder.UseMauiApp<App>()
			.RegisterViewModels()
			.RegisterViews()
			.RegisterServices()
			.ConfigureFonts(fonts =>
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
			})
			.ConfigureLifecycleEvents(events =>
			{
				// This hook runs inside MainActivity's base.OnCreate, so Firebase is initialized
				// before the token request that follows that call.
				events.AddAndroid(android => android.OnCreate((activity, bundle) =>
					 Firebase.FirebaseApp.InitializeApp(activity)));
			});


		return builder.Build();
	}

    public static MauiAppBuilder RegisterViewModels(this MauiAppBuilder mauiAppBuilder)
    {   
		mauiAppBuilder.Services.AddTransient<LoginViewModel>();    
        return mauiAppBuilder;
    }

    public static MauiAppBuilder RegisterViews(this MauiAppBuilder mauiAppBuilder)
    {
        mauiAppBuilder.Services.AddTransient<LoginView>();
        mauiAppBuilder.Services.AddTransient<MainPage>();
        mauiAppBuilder.Services.AddTransient<RecuperarPassword>();
        return mauiAppBuilder;
    }
    public static MauiAppBuilder RegisterServices(this MauiAppBuilder mauiAppBuilder)
    {
        mauiAppBuilder.Services.AddScoped<HttpClient>(sp => new HttpClient());
        mauiAppBuilder.Services.AddScoped<IAuthService, AuthService>();
        mauiAppBuilder.Services.AddScoped<IAlertDialogService, AlertDialogService>();
        mauiAppBuilder.Services.AddScoped<IAldenoWebApiService, AldenoWebApiService>();
        mauiAppBuilder.Services.AddScoped<IRegisterPushNotificationsService, RegisterPushNotificationsService>();
        mauiAppBuilder.Services.AddScoped<IEmailService, EmailService>();
        mauiAppBuilder.Services.AddScoped<IIxdanorNotificationWebApiService, IxdanorNotificationWebApiService>();
        mauiAppBuilder.Services.AddSingleton<IGoogleClientManager, GoogleClientManager>();

        // These three are singletons, so the token stored by MainActivity and the ActionTriggered
        // subscription made in App each use one shared instance.
        mauiAppBuilder.Services.AddSingleton<IDeviceInstallationService, DeviceInstallationService>();
        mauiAppBuilder.Services.AddSingleton<IPushNotificationActionService, PushNotificationActionService>();
        // This instance is built at once from the Config values, so changes to Config after
        // registration do not reach it.
        mauiAppBuilder.Services.AddSingleton<INotificationRegistrationService>(new NotificationRegistrationService(Config.BackendServiceEndpoint, Config.ApiKey));



        return mauiAppBuilder;
    }
}
