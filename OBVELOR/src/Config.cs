/*
 * Static backend settings, an API key and a base URL, passed to the notification registration
 * service at startup.
 */
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using Android.Net.Http;

namespace OBVELOR
{
    public static class Config
    {
        public static string ApiKey = "API_KEY";
        public static string BackendServiceEndpoint = "http://localhost:5201/";


    }
}
