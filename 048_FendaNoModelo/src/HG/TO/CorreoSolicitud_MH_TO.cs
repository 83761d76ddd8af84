/*
 * Describes an email request. It has a decimal key, a request type string and an optional XML
 * parameter text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.HG.TO
{
    public class CorreoSolicitud_MH_TO
    {
        public decimal CODCORREOSOLICITUD { get; set; } //PK
        public string CORREOSOLICITUDTIPO { get; set; }
        public string? PARAMXML { get; set; }
    }
}
