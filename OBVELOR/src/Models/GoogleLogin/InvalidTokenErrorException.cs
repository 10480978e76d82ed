/*
 * Exception for an invalid Google ID token response. The parameterless constructor uses
 * InvalidTokenErrorMessage, and the others forward their arguments.
 */
namespace OBVELOR.Models.GoogleLogin;

using System;

public class InvalidTokenErrorException : GoogleClientBaseException {
    public InvalidTokenErrorException()
        : base(InvalidTokenErrorMessage) {
    }

    public InvalidTokenErrorException(string message)
        : base(message) {
    }

    public InvalidTokenErrorException(string message, Exception inner)
        : base(message, inner) {
    }
}
