/*
 * Android application class that hands MAUI startup to MauiProgram.CreateMauiApp; the (IntPtr,
 * JniHandleOwnership) constructor lets the Android runtime create it.
 */
using Android.App;
using Android.Runtime;
using OBVELOR.Platforms.Android.Contracts;
using OBVELOR.ViewModels;
using OBVELOR.Views;
using Microsoft.Maui.Hosting;

namespace OBVELOR;

[Application]
public class MainApplication : MauiApplication
{

	public MainApplication(IntPtr handle, JniHandleOwnership ownership)
		: base(handle, ownership)
	{
	}

	protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
