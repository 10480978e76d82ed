/*
 * Names actions for a tapped push notification; only redirect exists.
 */
namespace OBVELOR.Platforms.Android.AndroidServices;

public enum PushOnClickAction
{
    ActionRedirect
}
