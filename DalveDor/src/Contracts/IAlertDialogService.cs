namespace DalveDor.Contracts
{
    /// <summary>
    /// Interfaz que representa el servicio AlertDialogService
    /// </summary>
    public interface IAlertDialogService
    {
        /// <summary>
        /// Blank button labels fall back to defaults in the implementation.
        /// </summary>
        Task ShowDialogAsync(string title, string message = "", string cancel = "");
        /// <summary>
        /// Resolves to false when there is no page to show the dialog on.
        /// </summary>
        Task<bool> ShowDialogConfirmationAsync(string title, string message = "", string cancel = "", string ok = "");

    }
}
