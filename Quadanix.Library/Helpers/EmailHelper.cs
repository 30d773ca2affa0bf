/*
 * Sends an HTML e-mail. It first reads the first Settings row, by lowest Id, from the
 * DefaultConnection database for the SMTP server, port, login and sender. It then sends the
 * message through SmtpClient. Any failure ends in false, including a missing Settings row, and
 * exceptions are logged. True means the SMTP send returned without error.
 */
using System.Net;
using System.Net.Mail;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Library.Helpers
{
    /// <summary>
    /// Sends e-mail over SMTP with the server, port, user, password and sender of the Settings row.
    /// </summary>
    public class EmailHelper
    {
        private readonly IConfiguration _configuration;
        private readonly ILogger<EmailHelper> _logger;

        public EmailHelper(IConfiguration configuration, ILogger<EmailHelper> logger)
        {
            _configuration = configuration;
            _logger = logger;
        }

        /// <summary>
        /// The template's text; the path is the template file's, which has no extension.
        /// </summary>
        public string ReadTemplateString(string path) => File.ReadAllText(path);

        public async Task<bool> SendEmailAsync(MailRequest request)
        {
            try
            {
                await using var connection = new SqlConnection(_configuration.GetConnectionString("DefaultConnection"));
                await using var command = new SqlCommand("SELECT TOP 1 Server, SmtpPort, SmtpUsername, SmtpPassword, SmtpFromemail, SmtpFromname FROM Settings ORDER BY Id", connection);
                await connection.OpenAsync();
                await using var reader = await command.ExecuteReaderAsync();
                // With no Settings row there is nothing to send with, so this returns false
                // without a log entry.
                if (!await reader.ReadAsync())
                    return false;

                // Column indexes follow the SELECT order: 4 is the sender address and 5 the
                // optional display name, passed as null when NULL.
                using var message = new MailMessage
                {
                    From = new MailAddress(reader.GetString(4), reader.IsDBNull(5) ? null : reader.GetString(5)),
                    Subject = request.Subject,
                    Body = request.Body,
                    IsBodyHtml = true
                };
                // A null recipient list counts as empty.
                foreach (var to in request.SendTo ?? Array.Empty<string>()) message.To.Add(to);
                foreach (var cc in request.CCTo ?? Array.Empty<string>()) message.CC.Add(cc);
                foreach (var bcc in request.BCCTo ?? Array.Empty<string>()) message.Bcc.Add(bcc);

                // A NULL port falls back to 25, and SSL is on for every other port, so a port of
                // 587 gives EnableSsl true.
                var port = reader.IsDBNull(1) ? 25 : reader.GetInt32(1);
                using var client = new SmtpClient(reader.GetString(0), port) { EnableSsl = port != 25 };
                // Credentials are set only for a non-empty user name; the password may be NULL.
                if (!reader.IsDBNull(2) && reader.GetString(2).Length > 0)
                    client.Credentials = new NetworkCredential(reader.GetString(2), reader.IsDBNull(3) ? null : reader.GetString(3));
                await client.SendMailAsync(message);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Sending the e-mail '{Subject}' failed.", request.Subject);
                return false;
            }
        }
    }
}
