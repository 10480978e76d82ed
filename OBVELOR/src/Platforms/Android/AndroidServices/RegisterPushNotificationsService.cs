/*
 * Stores the two registration ids in SettingsHelper, sends an unregister request to the server,
 * and fetches the FCM token from Firebase. The network and Firebase calls block on their tasks and
 * report failure as false or an empty string instead of throwing.
 */
namespace OBVELOR.Platforms.Android.AndroidServices {
    using System;
    using System.Net.Http;
    using Firebase.Messaging;
    using OBVELOR.Platforms.Android.Helpers;
    using OBVELOR.Services;

    public class RegisterPushNotificationsService : IRegisterPushNotificationsService {

        public string GetRegistrationId() {
            return SettingsHelper.RegistrationId;
        }

        public void SetRegistrationId(string registrationId) {
            SettingsHelper.RegistrationId = registrationId;
        }

        public string GetFcmRegistrationId() {
            return SettingsHelper.FcmRegistrationId;
        }

        public void SetFcmRegistrationId(string fcmRegistrationId) {
            SettingsHelper.FcmRegistrationId = fcmRegistrationId;
        }

        public bool UnregisterFromServer(string registrationId) {
            try {
                using (var httpClient = new HttpClient()) {
                    // The base URL comes from the REGISTER_PUSH_NOTIFICATIONS_URL variable, else a
                    // fixed default, and must end with '/'. The id is appended without URL
                    // encoding.
                    var url =
                        (Environment.GetEnvironmentVariable("REGISTER_PUSH_NOTIFICATIONS_URL") ?? @"http://notifications.example/api/")
                        + "Registration/Unregister?registrationId="
                        + registrationId;

                    // The status code is ignored, so any completed response, even 404 or 500,
                    // returns true; only exceptions such as network failures give false.
                    _ = httpClient.GetAsync(url).Result;
                }
                return true;
            } catch (Exception) {
                return false;
            }
        }

        public string GetFcmRegistrationIdFromInstance() {
            try {
                // Result blocks until the token task finishes; any failure yields an empty string.
                return FirebaseMessaging.Instance.GetToken().Result.ToString();
            } catch (Exception) {
                return string.Empty;
            }
        }
    }
}
