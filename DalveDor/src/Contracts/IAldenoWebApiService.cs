using DalveDor.Models;

namespace DalveDor.Contracts
{
    /// <summary>
    /// InicializaAsync must succeed before the other calls, or they return null or false without
    /// calling the server.
    /// </summary>
    public interface IAldenoWebApiService
    {
        /// <summary>
        /// Inicializa el Web Api de Aldeno, pasandole el token inicial de autorización
        /// </summary>
        Task<bool> InicializaAsync(string secretkey);

        /// <summary>
        /// Autentica el usuario de Aldeno
        /// </summary>
        /// <param name="username">Usuario de Aldeno</param>
        /// <param name="password">Password de Aldeno</param>
        Task<UsuarioWebApiModel> AutenticaUsuario(string username, string password);

        /// <summary>
        /// Autentica el usuario de Aldeno para hacer un loggin sin password
        /// </summary>
        /// <param name="username">Usuario de Aldeno</param>
        Task<UsuarioWebApiModel> LogearseSinPassword(string username);

        /// <summary>
        /// Activa el envío de email de olvidó de password
        /// </summary>
        bool RecordarContrasena(string email, string nif, ref string mensajeError);

    }
}
