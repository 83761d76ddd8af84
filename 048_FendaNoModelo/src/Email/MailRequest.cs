/*
 * All four mail fields are nullable. Attachments holds ASP.NET Core IFormFile uploads and may be
 * null instead of empty.
 */
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;

namespace FendaNo.Modelo.Email
{
    public class MailRequest
    {
        public string? ToEmail { get; set; }
        public string? Subject { get; set; }
        public string? Body { get; set; }
        public List<IFormFile>? Attachments { get; set; }
    }
}
