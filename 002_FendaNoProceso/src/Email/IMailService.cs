/*
 * Declares a mail-sending contract that offers both an awaitable send and a blocking send for the
 * same MailRequest, so a caller can choose either one in its own context.
 */
using FendaNo.Comun.Enums;
using FendaNo.Modelo;
using FendaNo.Modelo.Email;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using MimeKit;
using MailKit;
using MailKit.Security;
using MailKit.Net.Smtp;
using Polly;
using Polly.Retry;
using System.Net.Mail;
using System.Threading.Tasks;
using FendaNo.BD;

namespace FendaNo.Proceso.Email
{
    public interface IMailService
    {
        Task SendEmailAsync(MailRequest mailRequest);

        void SendEmail(MailRequest mailRequest);
    }
}
