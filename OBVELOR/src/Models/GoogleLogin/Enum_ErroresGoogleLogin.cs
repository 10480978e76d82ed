/*
 * Holds two string constants naming androidx credential exceptions. The first also carries a
 * no-credentials message after the class name.
 */
namespace OBVELOR.Models.GoogleLogin
{
    public class Enum_ErroresGoogleLogin
    {
        public const string NoCredentialException = "androidx.credentials.exceptions.NoCredentialException: No credentials available";
        public const string GetCredentialCancellationException = "androidx.credentials.exceptions.GetCredentialCancellationException";
    }
}
