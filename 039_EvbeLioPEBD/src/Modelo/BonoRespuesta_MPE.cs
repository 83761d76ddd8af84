/*
 * Holds one bono answer for a prestación: the result code, the administrative act's code, number,
 * date and reason, and the creation and modification audit fields.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de BonoRespuestaBD, PEPrestacionContexto.BonoActos.
    /// </summary>
    public class BonoRespuesta_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODRESULTBONOSTRASLADOS { get; set; }
        /// <summary>
        /// When unset, the nullable dates stay null rather than reading as DateTime.MinValue.
        /// </summary>
        public DateTime? FECHACREACION { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public string USUARIOCREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public decimal CODACTOADMINISTRATIVO { get; set; }
        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }
        public string NUMEROACTOADMINISTRATIVO { get; set; }
        public string MOTIVOACTOADMINISTRATIVO { get; set; }
    }
}
