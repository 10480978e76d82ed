/*
 * Runs the login page. A password login and a Google login both end in Entrar. Entrar clears the
 * stored credentials unless the remember box is ticked, registers the device for notifications
 * with the user's codOperario as tag, and pushes MainPage for today.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DalveDor.Contracts;
using DalveDor.Models;
using OBVELOR.Models;
using OBVELOR.Models.GoogleLogin;
using OBVELOR.Platforms.Android.Contracts;
using OBVELOR.Services.SocialLoginServices.GoogleLoginServices;

namespace OBVELOR.ViewModels;

public partial class LoginViewModel : ObservableObject
{
    private readonly IAuthService _authService;
    private readonly IAlertDialogService _alertDialogService;
    private readonly IGoogleClientManager _googleClientManager;
    private readonly IDeviceInstallationService _deviceInstallationService;
    private readonly INotificationRegistrationService _notificationRegistrationService;

    [ObservableProperty]
    private Usuario usuario = new();

    public LoginViewModel(IAuthService authService, IAlertDialogService alertDialogService, IGoogleClientManager googleClientManager,
        IDeviceInstallationService deviceInstallationService, INotificationRegistrationService notificationRegistrationService)
    {
        _authService = authService;
        _alertDialogService = alertDialogService;
        _googleClientManager = googleClientManager;
        _deviceInstallationService = deviceInstallationService;
        _notificationRegistrationService = notificationRegistrationService;
        // The task isn't awaited, so its exceptions go unobserved. If a username is stored,
        // Usuario can be replaced after the page is already showing.
        _ = CargarDatosRecordados();
    }

    [RelayCommand]
    private async Task Login()
    {
        // AutenticarUsuario runs only when validation returns true. Any other answer gives a null
        // user, and the page stays with no dialog.
        var usuarioApi = await _authService.ValidarUsuarioYPassword(Usuario.Username, Usuario.Password) == true
            ? await _authService.AutenticarUsuario(Usuario.Username, Usuario.Password, false)
            : null;
        await Entrar(usuarioApi);
    }

    [RelayCommand]
    public async Task LoginConGoogle()
    {
        var respuesta = await _googleClientManager.LoginAsync();
        switch (respuesta.Status)
        {
            case GoogleActionStatus.Completed:
                // The Google e-mail is sent as username with an empty password and the flag set to
                // true. A Canceled response matches no case and does nothing.
                var usuarioApi = await _authService.AutenticarUsuario(respuesta.Data!.Email!, "", true);
                await Entrar(usuarioApi);
                break;
            case GoogleActionStatus.Error:
                await _alertDialogService.ShowDialogAsync("Login con Google", respuesta.Message ?? "", "");
                break;
        }
    }

    /// <summary>
    /// Tras un intento de login: olvida los datos si no hay que recordarlos y, con un usuario,
    /// registra el dispositivo para las notificaciones y abre la página principal.
    /// </summary>
    private async Task Entrar(UsuarioWebApiModel? usuarioApi)
    {
        // This runs even when login failed, so unticking the box clears the stored credentials on
        // any attempt.
        if (!Usuario.CheckRecordar)
        {
            SecureStorage.Default.Remove("usuario");
            SecureStorage.Default.Remove("password");
        }

        if (usuarioApi == null)
            return;

        await RegistrarDispositivo(usuarioApi);
        await Shell.Current.Navigation.PushAsync(new MainPage(usuarioApi, DateTime.Today));
    }

    private async Task RegistrarDispositivo(UsuarioWebApiModel usuarioApi)
    {
        try
        {
            var token = _deviceInstallationService.Token;
            // Registration is skipped without Play services or while no Firebase token is known.
            // Failures are only logged, so they never stop the login.
            if (_deviceInstallationService.NotificationsSupported && !string.IsNullOrWhiteSpace(token))
                await _notificationRegistrationService.RegisterDeviceAsync(token, usuarioApi.codOperario);
        }
        catch (Exception e)
        {
            Console.WriteLine($"Error registering device: {e.Message}");
        }
    }

    private async Task CargarDatosRecordados()
    {
        var username = await SecureStorage.Default.GetAsync("usuario");
        var password = await SecureStorage.Default.GetAsync("password");
        // Without a stored username nothing changes; a missing stored password becomes empty.
        if (!string.IsNullOrEmpty(username))
            Usuario = new Usuario { Username = username, Password = password ?? "", CheckRecordar = true };
    }
}
