namespace OBVELOR.Views;

/// <summary>
/// Shows the page a notification names: route RedirectView?url=
/// </summary>
[QueryProperty(nameof(Url), "url")]
public partial class RedirectView : ContentPage
{
    public RedirectView()
    {
        InitializeComponent();
    }

    public string? Url
    {
        get => (Navegador.Source as UrlWebViewSource)?.Url;
        set => Navegador.Source = value;
    }
}
