using DalveDor.Contracts;
using System;
using System.Net;
using System.Net.Mail;

namespace DalveDor.Services
{
    /// <summary>
    /// Sends error reports by SMTP; every failure is turned into a false result rather than an
    /// exception.
    /// </summary>
    public class EmailService : IEmailService
    {
        /// <summary>
        /// Envío de email con asunto y texto de error
        /// </summary>
        /// <param name="asunto">Asunto del e-mail</param>
        /// <param name="error">Texto del e-mail a enviar</param>
        public bool SendEmail(string asunto, string error)
        {
            try
            {
                // This overload returns true without sending anything.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Enviamos un e-mail avisando de un error inesperado
        /// </summary>
        /// <param name="ex">Excepcción a enviar en el e-mail</param>
        public bool SendEmail(Exception ex)
        {
            try
            {
                using System.Net.Mail.MailMessage mail = new System.Net.Mail.MailMessage();
                // Port 587 with EnableSsl set below uses STARTTLS, which this server requires for
                // authenticated sending.
                using SmtpClient smtp = new SmtpClient(Environment.GetEnvironmentVariable("SMTP_HOST") ?? "smtp.gmail.com")
                {
                    // Nuestro servidor SMTP de GMAIL
                    Port = 587
                };
                mail.From = new System.Net.Mail.MailAddress("app.errors@zenvano-mail.example");
                mail.To.Add("soporte@zenvano-backend.example");
                mail.Subject = "Error inesperado en App Xamarin";
                // The body holds type, message and stack trace of the exception; inner exceptions
                // are not included.
                mail.Body = $"ExceptionType:{ex.GetType()} " +
                               $"\r\n                               Message: {ex.Message} " +
                               $"\r\n                               StackTrace: {ex.StackTrace}";

                // The login must match the From address, as the SMTP server checks the sender
                // against the account.
                smtp.Credentials = new NetworkCredential("app.errors@zenvano-mail.example", "<SMTP_PASSWORD>");

                smtp.EnableSsl = true;

                smtp.DeliveryMethod = SmtpDeliveryMethod.Network;

                // Send is synchronous and blocks the calling thread until the server answers or
                // the send fails.
                smtp.Send(mail);

                return true;
            }
            catch (Exception)
            {
                // Failures are swallowed so that reporting an error never raises a new one in the
                // catch block that called it.
                return false;
            }
        }
    }
}
