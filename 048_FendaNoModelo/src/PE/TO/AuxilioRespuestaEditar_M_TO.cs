/*
 * Carries what an edit view needs for a benefit's response: the benefit code, a mode string,
 * subtype and employee labels, and an AuxilioRespuesta_MPE created empty so it is not null by
 * default.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioRespuestaEditar_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public string Modo { get; set; }
        public AuxilioRespuesta_MPE AuxilioRespuesta { get; set; } = new AuxilioRespuesta_MPE();       
        public decimal CodSubTipoPrestacion { get; set; }       
        public string SubTipoPrestacion { get; set; }      
        public string Empleado { get; set; }
    }
}
