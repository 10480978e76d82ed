/*
 * Gets and sets the registration id and the FCM registration id, reads the FCM id from an
 * instance, and unregisters a given id from the server.
 */
namespace OBVELOR.Services;

public interface IRegisterPushNotificationsService
{
    string GetRegistrationId();
    void SetRegistrationId( string registrationId );
    string GetFcmRegistrationId();
    void SetFcmRegistrationId( string fcmRegistrationId );
    bool UnregisterFromServer(string registrationId);

    public string GetFcmRegistrationIdFromInstance();
}
