/*
 * Base exception for Google sign-in errors. It also holds the four default message constants that
 * its subclasses pass up. The parameterless constructor falls back to the credential-retrieval
 * message, and the other two forward to Exception unchanged.
 */
namespace OBVELOR.Models.GoogleLogin;

using System;

public class GoogleClientBaseException : Exception {
    public const string SignInGetCredentialsErrorMessage = "Ocurrió un error al recuperar las credenciales de Google";
    public const string SignInUnknownErrorMessage = "Ha ocurrido un error desconocido.";
    public const string CredentialsUnknownErrorMessage = "Tipo de credencial inesperado";
    public const string InvalidTokenErrorMessage = "Se recibió una respuesta de token de ID de Google no válida";

    public GoogleClientBaseException()
        : base(SignInGetCredentialsErrorMessage) {
    }

    public GoogleClientBaseException(string message)
        : base(message) {
    }

    public GoogleClientBaseException(string message, Exception inner)
        : base(message, inner) {
    }
}
