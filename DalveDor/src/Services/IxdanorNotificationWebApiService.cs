/*
 * Talks to the notification hub over HTTP to register and unregister devices. Inicializa must run
 * first: it sends the secret key to Notification/authorize and keeps the returned body in
 * TokenAuth, which Register, Unregister and UnregisterByTag send as a header. Each call opens its
 * own HttpClient and blocks on .Result, so it holds the calling thread until the server answers.
 * Exceptions are caught, passed to the email service when one is set, and turned into null or
 * false.
 */
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using DalveDor.Contracts;
using Newtonsoft.Json;
using static System.Net.WebRequestMethods;

namespace DalveDor.Services
{
    public class IxdanorNotificationWebApiService : IIxdanorNotificationWebApiService
    {
        public string TokenAuth { get; set; }

        public IEmailService _emailService { get; }

        /// <summary>
        /// Endpoint paths are appended directly, so the value must end with a slash, as in base +
        /// "Notification/authorize".
        /// </summary>
        string ixdanorNotificationHubUrl = Environment.GetEnvironmentVariable("IXDANOR_NOTIFICATION_HUB_URL") ?? "https://notifications.zenvano-backend.example/";
        public IxdanorNotificationWebApiService(IEmailService emailService)
        {
            _emailService = emailService;
        }

        public bool Inicializa(string secretkey)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(secretkey))
                    return false;

                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("secretkey", secretkey);

                    string urlAuthorize = ixdanorNotificationHubUrl + "Notification/authorize";
                    // The whole response body becomes the token; if the call fails, TokenAuth
                    // keeps its previous value.
                    this.TokenAuth = httpClient.GetStringAsync(urlAuthorize).Result;
                }

                return true;
            }
            catch (Exception ex)
            {
                if (_emailService != null)
                {
                    _emailService.SendEmail(ex);
                }
                return false;
            }
        }

        public RegistrationAzure Register(DeviceRegistration device)
        {
            try
            {
                // A device with an empty Handle returns null without a request; a null device
                // throws here and ends in the catch.
                if (string.IsNullOrEmpty(device.Handle))
                    return null;

                HttpResponseMessage response;

                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("TokenAuth", TokenAuth);

                    string urlRegister = ixdanorNotificationHubUrl + "Registration/Register";

                    StringContent content = new StringContent(JsonConvert.SerializeObject(device),
                        System.Text.Encoding.UTF8, "application/json");
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");


                    response = httpClient.PostAsync(urlRegister, content).Result;

                }

                // The status code is not checked: any body is parsed, and a body that is not valid
                // JSON throws and yields null.
                return JsonConvert.DeserializeObject<RegistrationAzure>(response.Content.ReadAsStringAsync().Result);

            }
            catch (Exception ex)
            {
                _emailService?.SendEmail(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns a boxed bool: true once any response arrives, whatever its status, and false
        /// only when an exception is thrown.
        /// </summary>
        public object Unregister(string registrationId)
        {
            try
            {

                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("TokenAuth", TokenAuth);

                    string urlUnregister = ixdanorNotificationHubUrl + "Registration/Unregister?registrationId=" + registrationId;
                    _ = httpClient.GetAsync(urlUnregister).Result;
                }

                return true;
            }
            catch (Exception ex)
            {
                _emailService?.SendEmail(ex);
                return false;
            }
        }



        /// <summary>
        /// A null tag makes Uri.EscapeDataString throw, which is caught, reported and returned as
        /// false.
        /// </summary>
        public bool UnregisterByTag(string tag)
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("TokenAuth", TokenAuth);

                    // The tag is escaped; the HTTP status is ignored, and only exceptions
                    // produce false.
                    string urlUnregister = ixdanorNotificationHubUrl + "Registration/UnregisterByTag?tag=" + Uri.EscapeDataString(tag);
                    _ = httpClient.GetAsync(urlUnregister).Result;
                }

                return true;
            }
            catch (Exception ex)
            {
                _emailService?.SendEmail(ex);
                return false;
            }
        }

    }

}
