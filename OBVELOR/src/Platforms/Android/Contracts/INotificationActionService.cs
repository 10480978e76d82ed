/*
 * Declares triggering a notification action identified by a string.
 */
namespace OBVELOR.Platforms.Android.Contracts;

public interface INotificationActionService
{
    void TriggerAction(string action);
}
