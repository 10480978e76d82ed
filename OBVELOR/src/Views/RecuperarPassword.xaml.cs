/*
 * Sends the password-recovery request. OnEnviarClicked initializes the Aldeno service with the
 * shared secret key and then asks it for the recovery e-mail for the entered e-mail and NIF.
 * Success shows a dialog and goes back one page.
 */
using DalveDor.Contracts;
using DalveDor.Services;

namespace OBVELOR.Views;

public partial class RecuperarPassword : ContentPage
{
    private readonly IAldenoWebApiService _aldenoWebApiService;
    private readonly IAlertDialogService _alertDialogService;

    public RecuperarPassword(IAldenoWebApiService aldenoWebApiService, IAlertDialogService alertDialogService)
    {
        InitializeComponent();
        _aldenoWebApiService = aldenoWebApiService;
        _alertDialogService = alertDialogService;
    }

    private async void OnEnviarClicked(object sender, EventArgs e)
    {
        string mensajeError = string.Empty;
        // Because && short-circuits, a failed initialization leaves mensajeError empty, and the
        // generic failure text is shown.
        var enviado = await _aldenoWebApiService.InicializaAsync(AuthService.secretkey)
            && _aldenoWebApiService.RecordarContrasena(EntryEmail.Text, EntryNif.Text, ref mensajeError);

        if (enviado)
        {
            await _alertDialogService.ShowDialogAsync("Recuperar contraseña", "Se ha enviado un e-mail para recuperar la contraseña", "");
            await Shell.Current.GoToAsync("..");
        }
        else
        {
            await _alertDialogService.ShowDialogAsync("Recuperar contraseña",
                string.IsNullOrEmpty(mensajeError) ? "No se ha podido enviar el e-mail" : mensajeError, "");
        }
    }
}
