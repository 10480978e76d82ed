using AndroidX.Credentials;
using Android.OS;
using OBVELOR.Models.GoogleLogin;
using OBVELOR.Platforms.Android.SocialLogins.GoogleLogin;
using OBVELOR.Views;
using Xamarin.GoogleAndroid.Libraries.Identity.GoogleId;

namespace OBVELOR.Tests;

/// <summary>The app's jobs, run on the stand-in phone against the stand-in servers.</summary>
public class AppTests
{
    /// <summary>
    /// The alert title expected on every refused login, whether the fields were empty, the password
    /// was wrong, or the Google account was unknown.
    /// </summary>
    private const string LoginIncorrecto = "Login Incorrecto";

    [Fact]
    public void PhoneStartsOnTheLoginScreen()
    {
        var screen = Harness.StartPhone().Screen();

        foreach (var text in new[] { "== LoginView ==", "[Usuario: ]", "[Contraseña: ]", "[ ]  Recordar datos", "<Acceder>", "<Logearse con Google>", "¿Olvidaste la contraseña?" })
            Assert.Contains(text, screen);
    }

    [Fact]
    public void LoginOpensMainPageWithTheUserTheServerSent()
    {
        var phone = Harness.StartPhone();

        phone.Login("ana", "ana123");

        Assert.Equal("OP001", Assert.IsType<MainPage>(phone.CurrentPage).UsuarioApi.codOperario);
        Assert.Null(phone.Alert);
    }

    [Fact]
    public void LoginRefusesEmptyFieldsWrongPasswordAndUserWithoutRoles()
    {
        var phone = Harness.StartPhone();
        var tokens = Harness.Store.Tokens.Count;

        phone.Do("tap Acceder");
        Assert.Equal(LoginIncorrecto, phone.Alert?.Title);
        Assert.Equal(tokens, Harness.Store.Tokens.Count);
        phone.Do("ok");

        // Each pair must be refused. The alert is dismissed with "ok" before the next attempt so
        // that the next Alert check sees a fresh one.
        foreach (var (user, password) in new[] { ("ana", "mala"), ("sinrol", "sinrol123") })
        {
            phone.Login(user, password);
            Assert.Equal(LoginIncorrecto, phone.Alert?.Title);
            phone.Do("ok");
            Assert.IsType<LoginView>(phone.CurrentPage);
        }
    }

    [Fact]
    public void RecordarDatosFillsTheFieldsOnTheNextStartOnlyWhileChecked()
    {
        // One data directory is shared by the three phones below, so each start sees what the
        // earlier phone saved.
        var dataDir = Directory.CreateTempSubdirectory("phone").FullName;
        var phone = Harness.StartPhone(dataDir: dataDir);
        phone.Do("check");
        phone.Login("ana", "ana123");

        var next = Harness.StartPhone(dataDir: dataDir);
        Assert.Contains("[Usuario: ana]", next.Screen());
        Assert.Contains("[x]", next.Screen());
        // Unchecking the box and logging in again must clear the saved fields. The third start on
        // the same directory shows an empty user field.
        next.Do("check");
        next.Do("tap Acceder");

        Assert.Contains("[Usuario: ]", Harness.StartPhone(dataDir: dataDir).Screen());
    }

    [Fact]
    public void GoogleLoginOpensMainPageWithTheUserOfThePhonesAccount()
    {
        var phone = Harness.StartPhone("luis.garcia@gmail.com|Luis García");

        phone.Do("tap Logearse con Google");

        Assert.Equal("OP002", Assert.IsType<MainPage>(phone.CurrentPage).UsuarioApi.codOperario);
    }

    [Fact]
    public void GoogleLoginWithAnUnknownAccountIsRefusedAndWithoutAccountDoesNothing()
    {
        var phone = Harness.StartPhone("nadie@gmail.com|Nadie");
        phone.Do("tap Logearse con Google");
        Assert.Equal(LoginIncorrecto, phone.Alert?.Title);

        // A phone with no Google account must stay on LoginView and show no alert.
        var withoutAccount = Harness.StartPhone();
        withoutAccount.Do("tap Logearse con Google");
        Assert.IsType<LoginView>(withoutAccount.CurrentPage);
        Assert.Null(withoutAccount.Alert);
    }

    [Fact]
    public async Task GoogleClientManagerMapsEachCredentialFailure()
    {
        // The phone is started so that its CredentialAnswer can be set for each case. Before any
        // answer is set, LoginAsync is expected to come back Canceled.
        var phone = Harness.StartPhone();
        var manager = new GoogleClientManager();
        var errors = new List<GoogleClientErrorType>();
        manager.OnError += (_, e) => errors.Add(e.Error);

        Assert.Equal(GoogleActionStatus.Canceled, (await manager.LoginAsync()).Status);

        // This is a Google ID token credential whose id_token is not a JWT, so it should be
        // reported as an invalid token.
        var badToken = new Bundle();
        badToken.PutString("id", "luis.garcia@gmail.com");
        badToken.PutString("id_token", "not-a-jwt");
        // Each case pairs what the credential request returns or throws with the OnError type and
        // response message expected. The cases are a password-type credential, a Google credential
        // with a bad token, and a thrown exception.
        var cases = new (Func<Credential> Answer, GoogleClientErrorType Error, string Message)[]
        {
            (() => new CustomCredential("androidx.credentials.TYPE_PASSWORD_CREDENTIAL", new Bundle()),
                GoogleClientErrorType.SignInCredentialsUnExceptedError, GoogleClientBaseException.CredentialsUnknownErrorMessage),
            (() => new CustomCredential(GoogleIdTokenCredential.TypeGoogleIdTokenCredential, badToken),
                GoogleClientErrorType.SignInInvalidTokenId, GoogleClientBaseException.InvalidTokenErrorMessage),
            (() => throw new InvalidOperationException("boom"),
                GoogleClientErrorType.SignInUnknownError, GoogleClientBaseException.SignInUnknownErrorMessage),
        };
        foreach (var (answer, error, message) in cases)
        {
            phone.CredentialAnswer = answer;
            var response = await manager.LoginAsync();
            Assert.Equal((GoogleActionStatus.Error, message), (response.Status, response.Message));
            // The list keeps the errors from earlier cases, so Last() is the one raised by this
            // case.
            Assert.Equal(error, errors.Last());
        }
    }

    [Fact]
    public void PasswordReminderRefusesAnUnknownPairAndSendsForAKnownOne()
    {
        var phone = Harness.StartPhone();
        phone.Do("tap ¿Olvidaste la contraseña?");
        Assert.IsType<RecuperarPassword>(phone.CurrentPage);

        // Fills both fields, taps Enviar, reads the alert message and dismisses it, so every call
        // starts with no alert showing.
        string? Send(string email, string nif)
        {
            phone.Do($"type Email {email}");
            phone.Do($"type NIF {nif}");
            phone.Do("tap Enviar");
            var message = phone.Alert?.Message;
            phone.Do("ok");
            return message;
        }

        Assert.Equal("No hay ningún usuario con ese e-mail y NIF", Send("nadie@example.org", "00000000T"));
        Assert.IsType<RecuperarPassword>(phone.CurrentPage);

        Assert.Equal("Se ha enviado un e-mail para recuperar la contraseña", Send("ana.lopez@example.org", "12345678Z"));
        Assert.IsType<LoginView>(phone.CurrentPage);
    }

    [Fact]
    public void LoginRegistersTheDeviceAndANewTokenRegistersItAgain()
    {
        var phone = Harness.StartPhone();

        phone.Login("ana", "ana123");
        var installation = Harness.Store.Installations[phone.AndroidId];
        Assert.Equal(phone.FirebaseToken, installation["PushChannel"]!.GetValue<string>());
        Assert.Equal("[\"OP001\"]", installation["Tags"]!.ToJsonString());

        var oldToken = phone.FirebaseToken;
        // After a new Firebase token, the same installation id must hold the new PushChannel,
        // which shows the app sent the installation again.
        phone.Do("newtoken");
        Assert.NotEqual(oldToken, phone.FirebaseToken);
        Assert.Equal(phone.FirebaseToken, Harness.Store.Installations[phone.AndroidId]["PushChannel"]!.GetValue<string>());
    }

    [Fact]
    public void OpeningANotificationShowsThePageItsActionNames()
    {
        var phone = Harness.StartPhone();

        // A push without an action line; opening it leaves the phone on LoginView.
        phone.Do("push Aviso | Sin acción");
        phone.Do("open");
        Assert.IsType<LoginView>(phone.CurrentPage);

        // Two pushes arrive before "open", and the later one's action, doc/7, is the one expected.
        phone.Do("push Aviso | Hay un documento | action=https://example.org/doc/6");
        phone.Do("push Aviso | Hay un documento | action=https://example.org/doc/7");
        phone.Do("open");
        Assert.Equal("https://example.org/doc/7", Assert.IsType<RedirectView>(phone.CurrentPage).Url);

        phone.Do("push Aviso | Hay otro documento | action=https://example.org/doc/8");
        // A push received and then opened after "close" must still lead to its action page.
        phone.Do("close");
        phone.Do("open");
        Assert.Equal("https://example.org/doc/8", Assert.IsType<RedirectView>(phone.CurrentPage).Url);
    }
}
