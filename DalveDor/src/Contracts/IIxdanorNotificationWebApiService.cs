using DalveDor.Services;

namespace DalveDor.Contracts
{
    public interface IIxdanorNotificationWebApiService
    {
        /// <summary>
        /// Inicializa el Web Api de IxdanorNotification, pasandole el token inicial de autorización
        /// </summary>
        bool Inicializa(string secretkey);

        /// <summary>
        /// Returns null when the handle is empty or the call fails.
        /// </summary>
        RegistrationAzure Register(DeviceRegistration device);

        /// <summary>
        /// Returns a boxed bool that only reports whether an exception occurred.
        /// </summary>
        object Unregister(string registrationId);

        /// <summary>
        /// True only means no exception; the HTTP status is not checked.
        /// </summary>
        bool UnregisterByTag(string tag);
    }
}
