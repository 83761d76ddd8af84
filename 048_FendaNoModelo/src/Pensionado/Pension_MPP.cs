/*
 * Maps one row of the PENSION table: the resolution number and dates plus optional links. Only
 * CODPENSION and CODTIPOPRESTACION are non-nullable numbers.
 */
using System;
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la tabla PENSION
    /// </summary>
    public class Pension_MPP
    {
        public decimal CODPENSION { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string NUMERORESOLUCION { get; set; }
        public DateTime? FECHARESOLUCION { get; set; }
        public DateTime? FECHAEFECTIVA { get; set; }
        public DateTime? FECHASTATUS { get; set; }
        public string NUMERORADICACIONFER { get; set; }
        public decimal? IDENTIFICADOR { get; set; }
        /// <summary>
        /// BENEFICIARIOS is a single string, not a list.
        /// </summary>
        public string BENEFICIARIOS { get; set; }
        public DateTime? FECHALIMITE { get; set; }
        public decimal? ENLACEPRINCIPAL { get; set; }
        /// <summary>
        /// MESADAFECHAEFECTIVA and MESADAFECHASTATUS are nullable decimals, not dates, unlike
        /// FECHAEFECTIVA and FECHASTATUS.
        /// </summary>
        public decimal? MESADAFECHAEFECTIVA { get; set; }
        public decimal? CODPRESTACION { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public decimal? MESADAFECHASTATUS { get; set; }
        public decimal? CODTIPOTRAMITE { get; set; }
    }
}
