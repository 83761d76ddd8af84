/*
 * Holds a DESTINO with its CODTIPOPRESTACIONLIQ, CODTIPOPRESTACION, TIPOPERSONA and
 * CODTIPOTRAMITE, an ACCION string, an ORDEN value and an optional CODCONSULTABASE.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PasoAPensionadoDestino_MPP_TO
    {
        public decimal CODTIPOPRESTACIONLIQ  { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPERSONA { get; set; } = null!;
        public string DESTINO { get; set; } = null!;
        public string ACCION { get; set; } = null!;
        public decimal ORDEN { get; set; }
        /// <summary>
        /// Nullable, so a destino may carry no base consulta code.
        /// </summary>
        public decimal? CODCONSULTABASE { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
    }
}
