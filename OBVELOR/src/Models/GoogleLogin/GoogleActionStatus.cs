/*
 * Lists four outcome states for a Google action: canceled, unauthorized, completed or error.
 */
namespace OBVELOR.Models.GoogleLogin;

public enum GoogleActionStatus
{
    Canceled,
    Unauthorized,
    Completed,
    Error
}
