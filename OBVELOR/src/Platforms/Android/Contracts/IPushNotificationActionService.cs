/*
 * Extends notification action triggering with an ActionTriggered event carrying a string.
 */
namespace OBVELOR.Platforms.Android.Contracts;

public interface IPushNotificationActionService :INotificationActionService
{
    event EventHandler<string> ActionTriggered;
}
