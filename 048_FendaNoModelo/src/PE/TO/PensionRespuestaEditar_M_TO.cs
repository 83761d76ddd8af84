/*
 * Holds prestación, Modo, pension-type and employee data with a PensionRespuesta each new instance
 * creates, so it is non-null unless a caller replaces it.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionRespuestaEditar_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public string Modo { get; set; }
        public decimal CodTipoPension { get; set; }
        public string TipoPension { get; set; }
        public string Empleado { get; set; }      
        public PensionRespuesta_MPE_TO PensionRespuesta { get; set; } = new PensionRespuesta_MPE_TO();      
    }
}
