/*
 * Builds the app shell and registers four pages as named routes, so that calls such as
 * GoToAsync("RedirectView?url=...") can resolve them.
 */
using OBVELOR.Views;
using Microsoft.Maui.Controls;

namespace OBVELOR
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            Routing.RegisterRoute("LoginView", typeof(LoginView));
            Routing.RegisterRoute("MainPage", typeof(MainPage));
            Routing.RegisterRoute("RecuperarPassword", typeof(RecuperarPassword));
            Routing.RegisterRoute("RedirectView", typeof(RedirectView));
        }
    }
}
