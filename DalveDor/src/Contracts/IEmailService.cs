namespace DalveDor.Contracts
{
    public interface IEmailService
    {
        /// <summary>
        /// Función para enviar email en caso de error detectado
        /// </summary>
        bool SendEmail(Exception ex);

        /// <summary>
        /// Returns true without sending anything.
        /// </summary>
        bool SendEmail(string asunto, string error);
    }
}
