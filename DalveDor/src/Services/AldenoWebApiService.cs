using DalveDor.Contracts;
using DalveDor.Models;
using Newtonsoft.Json;

namespace DalveDor.Services
{
    /// <summary>
    /// Contiene efectivamente el Web Api para comunicarnos con central
    /// </summary>
    public class AldenoWebApiService : IAldenoWebApiService
    {
        protected readonly IEmailService _emailService;
        static readonly string url = Environment.GetEnvironmentVariable("ALDENO_WEBAPI_URL") ?? "https://api.zenvano-backend.example/api/Zenvano/";

        /// <summary>
        /// Constructor del Web Api de Aldeno
        /// </summary>
        /// <param name="emailService">Servicio de email con el que avisaremos de los errores</param>
        public AldenoWebApiService(IEmailService emailService)
        {
            this._emailService = emailService;
        }


        /// <summary>
        /// Token returned by the authorize call; every other request in this class sends it and
        /// returns early while it is blank.
        /// </summary>
        public string TokenAuth { get; set; }

        /// <summary>
        /// Esta función hay que llamarla antes de realizar ninguna otra, pues si no no se pasará la autenticación de Aldeno
        /// </summary>
        /// <param name="secretkey">Es la clave mandada por Aldeno para la autenticación </param>
        public async Task<bool> InicializaAsync(string secretkey)
        {
            // Any failure, including a non-success status from GetStringAsync, is reported by
            // email and turned into false.
            try
            {
                // Tenemos que pasar autenticación de token de acceso con el secretkey

                if (string.IsNullOrWhiteSpace(secretkey))
                    return false;

                using (HttpClient httpClient = new HttpClient())
                {
                    // Only the secret key header is sent to the authorize endpoint.
                    httpClient.DefaultRequestHeaders.Clear();
                    httpClient.DefaultRequestHeaders.Add("secretkey", secretkey);

                    string urlAuthorize = url + "authorize";
                    // The whole response body is kept as the token, with no parsing.
                    this.TokenAuth = await httpClient.GetStringAsync(urlAuthorize);

                }

                return true;
            }
            catch (Exception ex)
            {
                // The email service may be absent; in that case the error is only swallowed.
                if (_emailService != null)
                {
                    _emailService.SendEmail(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Valida el usuario de aldeno contra la seguridad de central del workflow
        /// </summary>
        /// <param name="username">Usuario de aldeno</param>
        /// <param name="password">Password de aldeno</param>
        public async Task<UsuarioWebApiModel> AutenticaUsuario(string username, string password)
        {
            try
            {
                // Without a prior successful InicializaAsync there is no token, so no request is
                // made and null is returned.
                if (string.IsNullOrWhiteSpace(this.TokenAuth))
                    return null;

                using (HttpClient httpClient = new HttpClient())
                {
                    // Permitimos el paso de los datos de autenticacion al WEBAPI y con el tk valido
                    httpClient.DefaultRequestHeaders.Clear();
                    // Credentials travel as request headers on a GET, not in a body.
                    httpClient.DefaultRequestHeaders.Add("username", username);
                    httpClient.DefaultRequestHeaders.Add("password", password);
                    httpClient.DefaultRequestHeaders.Add("TokenAuth", this.TokenAuth);

                    string urlValidaUsuario = url + "ValidaUsuario";
                    // SOLO si estamos pasando el tk Valido para la autenticacion de datos.
                    var usuarioSistema = await httpClient.GetStringAsync(urlValidaUsuario);
                    // A body of "null" deserializes to null, so callers get null for both
                    // rejection and errors.
                    return JsonConvert.DeserializeObject<UsuarioWebApiModel>(usuarioSistema);
                }
            }
            catch (Exception)
            {
                // Unlike initialization, errors here are not emailed; the caller only sees null.
                return null;
            }
        }

        /// <summary>
        /// Autentica para un loggin sin password
        /// </summary>
        /// <param name="username">Usuario de Aldeno</param>
        public async Task<UsuarioWebApiModel> LogearseSinPassword(string username)
        {
            try
            {
                // Same precondition as AutenticaUsuario: a token from InicializaAsync is required.
                if (string.IsNullOrWhiteSpace(this.TokenAuth))
                    return null;

                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("username", username);
                    // The app package name identifies to the server which app is asking for the
                    // password-less login.
                    httpClient.DefaultRequestHeaders.Add("appLogin", AppInfo.PackageName);
                    httpClient.DefaultRequestHeaders.Add("TokenAuth", this.TokenAuth);

                    string urlValidaUsuario = url + "LogearseSinPassword";
                    var usuarioSistema = await httpClient.GetStringAsync(urlValidaUsuario);
                    return JsonConvert.DeserializeObject<UsuarioWebApiModel>(usuarioSistema);
                }
            }
            catch (Exception)
            {
                // Errors are swallowed and reported as null, without an email.
                return null;
            }
        }

        /// <summary>
        /// Solicitamos que se envíe al usuario un e-mail para recordar la contraseña
        /// </summary>
        public bool RecordarContrasena(string email, string nif, ref string mensajeError)
        {
            try
            {
                // Returns false without calling the server when there is no token; mensajeError is
                // left unchanged then.
                if (string.IsNullOrWhiteSpace(this.TokenAuth))
                    return false;

                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("TokenAuth", this.TokenAuth);

                    // Null email or nif is sent as an empty value; both are escaped so characters
                    // like '&' or '+' cannot break the query.
                    string urlrecuerdaContrasena = $"{url}EnviarEmailOlvidadaPassword?email={Uri.EscapeDataString(email ?? string.Empty)}&nif={Uri.EscapeDataString(nif ?? string.Empty)}";

                    // Blocks on .Result, so calling this from the UI thread holds that thread
                    // until the request ends.
                    HttpResponseMessage resultado = httpClient.GetAsync(urlrecuerdaContrasena).Result;
                    // The body is parsed as a JSON string before the status is checked; a body
                    // that is not a JSON string throws and ends in false with the exception's message.
                    string respuesta = JsonConvert.DeserializeObject<string>(resultado.Content.ReadAsStringAsync().Result);
                    if (resultado.IsSuccessStatusCode)
                        return true;

                    // On a non-success status the caller receives the server's message.
                    mensajeError = respuesta;
                }

                return false;
            }
            catch (Exception ex)
            {
                mensajeError = ex.Message;
                return false;
            }
        }
    }
}
