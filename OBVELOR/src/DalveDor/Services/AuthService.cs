/*
 * Signs a user in through the web API service. The input check rejects blank fields.
 * Authentication first initializes the API with a key, then logs in either by password or, for
 * Google, by user name alone, and accepts the result only if it carries at least one role. On
 * success the user name and password are written to SecureStorage. Any failure is reported as
 * null, and a missing input or user also shows a login-error dialog.
 */
using DalveDor.Contracts;
using DalveDor.Models;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Security.Cryptography;

namespace DalveDor.Services
{
    public class AuthService : IAuthService
    {
        private readonly IAldenoWebApiService _aldenoWebApiService;
        private readonly IAlertDialogService _alertDialogService;
        internal const string secretkey = "YOUR_SECRET_KEY";

        public AuthService(IAldenoWebApiService aldenoWebApiService, IAlertDialogService alertDialogService)
        {
            _aldenoWebApiService = aldenoWebApiService;
            _alertDialogService = alertDialogService;
        }

        /// <summary>
        /// Returns false with a dialog when either field is null, empty or whitespace, and true
        /// otherwise; it returns null only if showing the dialog throws.
        /// </summary>
        public async Task<bool?> ValidarUsuarioYPassword(string usuario, string password)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(usuario) || string.IsNullOrWhiteSpace(password))
                {
                    await _alertDialogService.ShowDialogAsync("Login Incorrecto", "Usuario y/o contraseña incorrectos, por favor pruebe de nuevo", "");
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<UsuarioWebApiModel?> AutenticarUsuario(string usuario, string password, bool useLoginGoogle)
        {
            try
            {
                // Initialization must succeed before either login call; if it returns false, null
                // is returned without a dialog.
                var validacionInicializacion = await _aldenoWebApiService.InicializaAsync(secretkey);

                if (!validacionInicializacion)
                {
                    return null;
                }

                UsuarioWebApiModel? usuarioWebApiModel;
             
                if (!useLoginGoogle)
                {
                    usuarioWebApiModel = await _aldenoWebApiService.AutenticaUsuario(usuario, password);
                }
                else
                {
                    // With Google login no password is sent, but the password argument is still
                    // stored below.
                    usuarioWebApiModel = await _aldenoWebApiService.LogearseSinPassword(usuario);
                }
                
                var validacionDespuesDeAutenticacion = await ValidarDespuesDeAutenticarUsuario(usuarioWebApiModel);

                if (!validacionDespuesDeAutenticacion)
                {
                    return null;
                }

                // Credentials are saved only after role validation passes, so a rejected login
                // never overwrites the stored values.
                await SecureStorage.Default.SetAsync("usuario", usuario);
                await SecureStorage.Default.SetAsync("password", password);

                return usuarioWebApiModel;
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Rejects a null user, null roles or an empty role list, each with the same login-error
        /// dialog. Exceptions are rethrown to AutenticarUsuario, which turns them into null.
        /// </summary>
        private async Task<bool> ValidarDespuesDeAutenticarUsuario(UsuarioWebApiModel usuario)
        {
            try
            {

                if (usuario == null)
                {
                    await _alertDialogService.ShowDialogAsync("Login Incorrecto", "Usuario y/o contraseña incorrectos, por favor pruebe de nuevo", "");
                    return false;
                }

                if (usuario.roles == null)
                {
                    await _alertDialogService.ShowDialogAsync("Login Incorrecto", "Usuario y/o contraseña incorrectos, por favor pruebe de nuevo", "");
                    return false;
                }

                if (usuario.roles.Count == 0)
                {
                    await _alertDialogService.ShowDialogAsync("Login Incorrecto", "Usuario y/o contraseña incorrectos, por favor pruebe de nuevo", "");
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                throw ;
            }
        }

    }
}
