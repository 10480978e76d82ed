/*
 * Result of a Google action, holding data, status and message.
 */
namespace OBVELOR.Models.GoogleLogin;


public class GoogleResponse<T> {
    public T? Data { get; set; }
    public GoogleActionStatus Status { get; set; }
    public string? Message { get; set; }

    /// <summary>
    /// Copies the three matching properties from an event args instance, so a raised result can be
    /// returned as a response.
    /// </summary>
    public GoogleResponse(GoogleClientResultEventArgs<T> evtArgs) {
        this.Data = evtArgs.Data;
        this.Status = evtArgs.Status;
        this.Message = evtArgs.Message;
    }

    public GoogleResponse(T? user, GoogleActionStatus status, string msg = "") {
        this.Data = user;
        this.Status = status;
        this.Message = msg;
    }
}
