/*
 * A stored request record: who asked and when, its type, an XML parameter string, the current
 * state with its description and date, owner, connection code, weight, module and optional report,
 * reference and start date, USUARIOIP text, worker and role codes, and an observation.
 */
using System;

namespace FendaNo.Modelo.AH
{
    public class Peticion_MH
    {
        public decimal CODPETICION { get; set; }
        public string PETICION { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
        public string PETICIONTIPO { get; set; }
        public string PARAMXML { get; set; }
        public string ESTADO { get; set; }
        public string ESTADODESCRIPCION { get; set; }
        public DateTime ESTADOFECHA { get; set; }
        public string PROPIETARIO { get; set; }
        public string CODCONEXION { get; set; }
        public decimal PESO { get; set; }
        public DateTime? FECHAINI { get; set; }
        public string CODMODULO { get; set; }
        public string MODULO { get; set; }
        public decimal? CODREPORTE { get; set; }
        public decimal? REFERENCIA { get; set; }
        public string USUARIOIP { get; set; }
        public decimal CODTRABAJADOR { get; set; }
        public decimal CODROL { get; set; }
        public string OBSERVACION { get; set; }
    }
}
