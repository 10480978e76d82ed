/*
 * Exception for an unknown sign-in failure. Without arguments it uses SignInUnknownErrorMessage;
 * otherwise the message and inner exception go straight to the base class.
 */
namespace OBVELOR.Models.GoogleLogin;

using System;

public class GoogleClientSignInUnknownErrorException : GoogleClientBaseException {
    public GoogleClientSignInUnknownErrorException()
        : base(SignInUnknownErrorMessage) {
    }

    public GoogleClientSignInUnknownErrorException(string message)
        : base(message) {
    }

    public GoogleClientSignInUnknownErrorException(string message, Exception inner)
        : base(message, inner) {
    }
}
