/*
 * Sends one HTML email per call over SMTP, creating and disposing a new client each time.
 */
using System.Net.Mail;
using System.Text;
using Microsoft.Extensions.Configuration;

namespace EvreTix.FcmPusher
{
    public interface IEmailSender
    {
        void SendEmail(string email, string subject, StringBuilder body);
    }

    /// <summary>
    /// Sends mail to the SMTP server in settings (Email:Host, Email:Port, Email:From).
    /// </summary>
    public class EmailSender : IEmailSender
    {
        private readonly IConfiguration _configuration;

        public EmailSender(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public void SendEmail(string email, string subject, StringBuilder body)
        {
            // int.Parse throws if Email:Port is missing or not a number, so a bad setting fails at
            // the first send rather than at startup.
            using var client = new SmtpClient(_configuration["Email:Host"], int.Parse(_configuration["Email:Port"]));
            using var message = new MailMessage(_configuration["Email:From"], email, subject, body.ToString()) { IsBodyHtml = true };
            // Send is synchronous and blocks the calling thread until the server accepts or
            // rejects the message; failures surface as exceptions.
            client.Send(message);
        }
    }
}
