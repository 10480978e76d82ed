/*
 * Declares an async Google login that returns a response wrapping a Google user, plus OnLogin and
 * OnError events carrying result or error arguments.
 */
using OBVELOR.Models.GoogleLogin;

namespace OBVELOR.Services.SocialLoginServices.GoogleLoginServices;

public interface IGoogleClientManager
{
    Task<GoogleResponse<GoogleUser>> LoginAsync();
    event EventHandler<GoogleClientResultEventArgs<GoogleUser>> OnLogin;
    event EventHandler<GoogleClientErrorEventArgs> OnError; 
}
