/*
 * Pairs a few identifying values with a response object whose type comes from the TO namespace
 * through an alias, so the short name AuxilioRespuesta_MPE here means AuxilioRespuesta_MPE_TO.
 */
using FendaNo.Modelo.PE;
using System.ComponentModel.DataAnnotations;
using AuxilioRespuesta_MPE = FendaNo.Modelo.PE.TO.AuxilioRespuesta_MPE_TO;

namespace EvbeLio.PE.Modelo
{
    public class AuxilioRespuestaEditar_M
    {
        public decimal CodPrestacion { get; set; }
        public string Modo { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Empleado { get; set; }

        /// <summary>
        /// Created eagerly, so the nested object is never null on a new instance and callers can
        /// set its members without a null check.
        /// </summary>
        public AuxilioRespuesta_MPE AuxilioRespuesta { get; set; } = new AuxilioRespuesta_MPE();
    }
    
}
