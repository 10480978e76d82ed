/*
 * Exception for a Google credential of an unexpected type. Without arguments it uses the base
 * class's CredentialsUnknownErrorMessage; otherwise its arguments go straight to the base.
 */
namespace OBVELOR.Models.GoogleLogin;

using System;

public class CredentialsUnknownErrorException : GoogleClientBaseException {
    public CredentialsUnknownErrorException()
        : base(CredentialsUnknownErrorMessage) {
    }

    public CredentialsUnknownErrorException(string message)
        : base(message) {
    }

    public CredentialsUnknownErrorException(string message, Exception inner)
        : base(message, inner) {
    }
}
