/*
 * Enumerates the sign-in error kinds a Google client can report.
 */
namespace OBVELOR.Models.GoogleLogin;

public enum GoogleClientErrorType
{
    SignInUnknownError,
    SignInGetCredentialsError,
    SignInCredentialsUnExceptedError,
    SignInInvalidTokenId,
}
