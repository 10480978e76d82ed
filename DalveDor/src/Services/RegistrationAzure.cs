/*
 * DeviceRegistration is serialized as the JSON body of the Register request, and RegistrationAzure
 * receives that request's deserialized response.
 */
namespace DalveDor.Services
{
    public class RegistrationAzure
    {
        public string RegistrationId { get; set; } = string.Empty;
        public string FcmRegistrationId { get; set; } = string.Empty;
    }

    public class DeviceRegistration
    {
        public string Platform { get; set; } = string.Empty;
        public string Handle { get; set; } = string.Empty;
        public IEnumerable<string> Tags { get; set; } = new List<string>();
    }

}
