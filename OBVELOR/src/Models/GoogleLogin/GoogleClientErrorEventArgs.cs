/*
 * Event payload describing a Google client error by its type and message text.
 */
namespace OBVELOR.Models.GoogleLogin;

using System;

public class GoogleClientErrorEventArgs : EventArgs {
    public GoogleClientErrorType Error { get; set; }
    public string Message { get; set; } = string.Empty;
}
