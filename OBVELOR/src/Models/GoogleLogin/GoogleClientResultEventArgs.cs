/*
 * Generic event payload carrying a Google action's result data, its status and a message.
 */
namespace OBVELOR.Models.GoogleLogin;

using System;

public class GoogleClientResultEventArgs<T> : EventArgs {
    public T? Data { get; set; } //Datos de login Google
    public GoogleActionStatus Status { get; set; }
    public string? Message { get; set; }

    /// <summary>
    /// msg defaults to an empty string, so Message is non-null right after construction.
    /// </summary>
    public GoogleClientResultEventArgs(T? data, GoogleActionStatus status, string msg = "") {
        this.Data = data;
        this.Status = status;
        this.Message = msg;
    }
}
