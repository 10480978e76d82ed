/*
 * Declares asynchronous user authentication, with a Google-login flag, and a username/password
 * check that returns a nullable bool.
 */
using DalveDor.Models;

namespace DalveDor.Contracts
{
    public interface IAuthService
    {
        Task<UsuarioWebApiModel> AutenticarUsuario(string usuario, string password, bool useLoginGoogle);

        Task<bool?> ValidarUsuarioYPassword(string usuario, string password);
    }
}
