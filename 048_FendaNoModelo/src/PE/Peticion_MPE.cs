/*
 * Flat record of one CODPETICION entry: name, user, type, an XML parameter string, state with
 * description and date, owner, connection and module codes, weight, optional report and reference
 * codes, and USUARIOIP.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class Peticion_MPE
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
        /// <summary>
        /// FECHAINI, CODREPORTE and REFERENCIA are nullable. FECHA and ESTADOFECHA are not, so they
        /// read DateTime.MinValue when unset.
        /// </summary>
        public DateTime? FECHAINI { get; set; }
        public string CODMODULO { get; set; }
        public string MODULO { get; set; }
        public decimal? CODREPORTE { get; set; }
        public decimal? REFERENCIA { get; set; }
        public string USUARIOIP { get; set; }
    }
}
