/*
 * Flyout page that exposes the signed-in user and the selected day as properties and binds to
 * itself, so its XAML can read them directly; the flyout opens as a popover.
 */
using DalveDor.Models;
using Microsoft.Maui.Controls;

namespace OBVELOR;

public partial class MainPage : FlyoutPage
{
    public UsuarioWebApiModel UsuarioApi { get; set; }
    public DateTime DiaSeleccionado { get; set; }

    public MainPage(UsuarioWebApiModel? usuarioApi, DateTime diaSeleccionado)
    {

        UsuarioApi = usuarioApi;
        DiaSeleccionado = diaSeleccionado;
        InitializeComponent();
        BindingContext = this;
        NavigationPage.SetHasNavigationBar(this, false);
        FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover;
    }
}
