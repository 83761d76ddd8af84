/*
 * Holds one process record: code, name, user, type, state with its description and date, PARAMXML,
 * owner, connection code, user IP, and start and progress values.
 */
using System;

namespace EvbeLio.HG.Modelo
{
    public class Proceso_MH
    {
        public decimal CODPROCESO { get; set; }
        public string PROCESO { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
        public string PROCESOTIPO { get; set; }
        public string ESTADO { get; set; }
        public string ESTADODESCRIPCION { get; set; }
        public DateTime ESTADOFECHA { get; set; }
        /// <summary>
        /// PORC and FECHAINI are nullable, so a record can lack a percentage or a start time. FECHA
        /// and ESTADOFECHA are not nullable and default to DateTime.MinValue.
        /// </summary>
        public decimal? PORC { get; set; }
        public string PARAMXML { get; set; }
        public string PROPIETARIO { get; set; }
        public string CODCONEXION { get; set; }
        public DateTime? FECHAINI { get; set; }
        public string USUARIOIP { get; set; }
    }
}
