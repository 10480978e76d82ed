/*
 * Login page that binds to an injected view model, opens the "RecuperarPassword" route when its
 * tap gesture fires, and asks for notification permission each time the page appears.
 */
using CommunityToolkit.Mvvm.Messaging;
using OBVELOR.ViewModels;
using Microsoft.Maui.ApplicationModel;

namespace OBVELOR.Views;

public partial class LoginView : ContentPage
{
    private string sourceLogoAplicacion = "logotipo_zenvano.png";
	public LoginView(LoginViewModel loginViewModel)
	{
		InitializeComponent();
		BindingContext = loginViewModel;        
    }

    public string SourceLogoAplicacion { get => sourceLogoAplicacion; set => sourceLogoAplicacion = value; }

    private void OnTapGestureRecognizerTapped(object sender, TappedEventArgs args)
    {
        try
        {
            Shell.Current.GoToAsync("RecuperarPassword");
        }
        catch (Exception)
        {
            throw;

        }       
    }
    protected override async void OnAppearing()
    {
        try
        {
            base.OnAppearing();

            // Runs on every appearance, after the base handler, so the permission prompt follows
            // any navigation back to this page.
            await Permissions.RequestAsync<Permissions.PostNotifications>();
        }
        catch (Exception)
        {
            throw;

        }
    }
}
