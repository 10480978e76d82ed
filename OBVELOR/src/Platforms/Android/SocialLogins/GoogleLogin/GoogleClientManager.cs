/*
 * Signs in with Google through the Credential Manager and turns every outcome into a
 * GoogleResponse, so no exception escapes LoginAsync. A sign-in that completes reads the user from
 * the ID credential, raises OnLogin and returns Completed. A missing credential or a cancel
 * returns Canceled and raises no event. Any other failure raises OnError and returns Error with a
 * message.
 */
namespace OBVELOR.Platforms.Android.SocialLogins.GoogleLogin;

using System;
using System.IdentityModel.Tokens.Jwt;
using AndroidX.Credentials;
using OBVELOR.Models.GoogleLogin;
using OBVELOR.Services.SocialLoginServices.GoogleLoginServices;
using Xamarin.GoogleAndroid.Libraries.Identity.GoogleId;

/// <summary>
/// Google login through Android's Credential Manager: asks for a Google ID credential and reads
/// the user from it.
/// </summary>
public class GoogleClientManager : IGoogleClientManager {
    public event EventHandler<GoogleClientResultEventArgs<GoogleUser>>? OnLogin;
    public event EventHandler<GoogleClientErrorEventArgs>? OnError;

    public async Task<GoogleResponse<GoogleUser>> LoginAsync() {
        try {
            var context = global::Android.App.Application.Context;
            var request = new GetCredentialRequest.Builder()
                .AddCredentialOption(new GetGoogleIdOption.Builder().SetFilterByAuthorizedAccounts(false).Build())
                .Build();
            var result = await CredentialManager.Create(context).GetCredentialAsync(context, request);

            var args = new GoogleClientResultEventArgs<GoogleUser>(ReadUser(result.Credential), GoogleActionStatus.Completed);
            // An exception thrown by an OnLogin handler is caught below, and the sign-in is then
            // returned as an error.
            this.OnLogin?.Invoke(this, args);
            return new GoogleResponse<GoogleUser>(args);
        } catch (Exception ex) when (ex.ToString().StartsWith(Enum_ErroresGoogleLogin.NoCredentialException)
                                     || ex.ToString().StartsWith(Enum_ErroresGoogleLogin.GetCredentialCancellationException)) {
            // The exception is matched by the start of its ToString text, not by its type. This
            // filter comes first, so a match never reaches the catches below.
            return new GoogleResponse<GoogleUser>(default, GoogleActionStatus.Canceled, ex.Message);
        } catch (CredentialsUnknownErrorException ex) {
            return this.Error(GoogleClientErrorType.SignInCredentialsUnExceptedError, ex);
        } catch (InvalidTokenErrorException ex) {
            return this.Error(GoogleClientErrorType.SignInInvalidTokenId, ex);
        } catch (Exception ex) {
            // The exception is wrapped, so OnError and the result carry the wrapper's message
            // instead of the original text.
            return this.Error(GoogleClientErrorType.SignInUnknownError, new GoogleClientSignInUnknownErrorException(GoogleClientBaseException.SignInUnknownErrorMessage, ex));
        }
    }

    private static GoogleUser ReadUser(Credential credential) {
        // Only a custom credential of the Google ID token type is accepted. Anything else becomes
        // CredentialsUnknownErrorException, which LoginAsync reports as
        // SignInCredentialsUnExceptedError.
        if (credential is not CustomCredential || credential.Type != GoogleIdTokenCredential.TypeGoogleIdTokenCredential) {
            throw new CredentialsUnknownErrorException();
        }

        GoogleIdTokenCredential googleCredential;
        JwtSecurityToken idToken;
        // A bundle that can't be parsed and a token that isn't a readable JWT both end up as
        // InvalidTokenErrorException.
        try {
            googleCredential = GoogleIdTokenCredential.CreateFrom(credential.Data);
            idToken = new JwtSecurityTokenHandler().ReadJwtToken(googleCredential.IdToken);
        } catch (Exception ex) {
            throw new InvalidTokenErrorException(GoogleClientBaseException.InvalidTokenErrorMessage, ex);
        }

        // Id comes from the token's subject. Email and UserName both take the credential's id, and
        // Name and FullName both take the display name.
        return new GoogleUser {
            Id = idToken.Subject,
            Email = googleCredential.Id,
            UserName = googleCredential.Id,
            Name = googleCredential.DisplayName,
            FullName = googleCredential.DisplayName,
            FirstName = googleCredential.GivenName,
            LastName = googleCredential.FamilyName,
        };
    }

    private GoogleResponse<GoogleUser> Error(GoogleClientErrorType type, GoogleClientBaseException ex) {
        this.OnError?.Invoke(this, new GoogleClientErrorEventArgs { Error = type, Message = ex.Message });
        return new GoogleResponse<GoogleUser>(default, GoogleActionStatus.Error, ex.Message);
    }
}
