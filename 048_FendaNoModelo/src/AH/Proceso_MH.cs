/*
 * A stored process record: user and date, type, state with description and date, a nullable PORC,
 * an XML parameter string, owner, connection code, optional start date and USUARIOIP text.
 */
using System;

namespace FendaNo.Modelo.AH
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
        public decimal? PORC { get; set; }
        public string PARAMXML { get; set; }
        public string PROPIETARIO { get; set; }
        public string CODCONEXION { get; set; }
        public DateTime? FECHAINI { get; set; }
        public string USUARIOIP { get; set; }
    }
}
