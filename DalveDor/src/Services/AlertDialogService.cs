using DalveDor.Contracts;

namespace DalveDor.Services
{
    /// <summary>
    /// Servicio que muestra diálogos de alerta
    /// </summary>
    public class AlertDialogService : IAlertDialogService
    {
        /// <summary>
        /// Muestra un mensaje con un solo botón para cerrar el mensaje
        /// </summary>
        /// <param name="title">Titulo del mensaje a mostrar</param>
        /// <param name="message">Mensaje del diálogo a mostrar</param>
        /// <param name="cancel">Texto del botón para cerrar el mensaje</param>
        public async Task ShowDialogAsync(string title, string message = "", string cancel = "")
        {
            // An empty or null label falls back to "Cancel" so the dialog always has a button to
            // close it.
            if (string.IsNullOrEmpty(cancel))
                cancel = "Cancel";

            // Uses the page of the first window; with no application or window there is nothing to
            // show the alert on.
            var mainPage = Application.Current?.Windows.FirstOrDefault()?.Page;
            // With no page the call completes silently, so callers cannot tell whether the alert
            // was shown.
            if (mainPage is not null)
            {
                await mainPage.DisplayAlert(title, message, cancel);
            }
        }

        /// <summary>
        /// Muestra un mensaje con dos botones para confirmar una respuesta afirmativa o negativa
        /// </summary>
        /// <param name="title">Titulo del mensaje a mostrar</param>
        /// <param name="message">Mensaje del diálogo a mostrar</param>
        /// <param name="cancel">Texto a mostrar en el botón de respuesta negativa</param>
        /// <param name="ok">Texto a mostrar en el botón de respuesta afirmativa</param>
        public async Task<bool> ShowDialogConfirmationAsync(string title, string message = "", string cancel = "", string ok = "")
        {
            if (string.IsNullOrEmpty(cancel))
                cancel = "Cancel";

            if (string.IsNullOrEmpty(ok))
                ok = "OK";

            // Same lookup as the single-button dialog; the first window's page hosts the
            // confirmation.
            var mainPage = Application.Current?.Windows.FirstOrDefault()?.Page;
            if (mainPage is not null)
            {
                // DisplayAlert takes the accept text before the cancel text; true means the "ok"
                // button was pressed.
                return await mainPage.DisplayAlert(title, message, ok, cancel);
            }

            // No page to show on is reported the same as a negative answer.
            return false;
        }
    }
}
