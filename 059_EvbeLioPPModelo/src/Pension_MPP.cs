/*
 * Holds one pension: benefit type, resolution number and date, effective and status dates, filing
 * number, beneficiaries, limit date, links, monthly amounts at several dates, assigned user,
 * procedure type and cuota parte share and value.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class Pension_MPP
    {
        /// <summary>
        /// Only CODPENSION and CODTIPOPRESTACION are non-nullable numbers. Every other value may be
        /// null, so readers must check it before use.
        /// </summary>
        public decimal CODPENSION { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string NUMERORESOLUCION { get; set; }
        public DateTime? FECHARESOLUCION { get; set; }
        public DateTime? FECHAEFECTIVA { get; set; }
        public DateTime? FECHASTATUS { get; set; }
        public string NUMERORADICACIONFER { get; set; }
        public decimal? IDENTIFICADOR { get; set; }
        public string BENEFICIARIOS { get; set; }
        public DateTime? FECHALIMITE { get; set; }
        public decimal? ENLACEPRINCIPAL { get; set; }
        public decimal? MESADAFECHAEFECTIVA { get; set; }
        public decimal? CODPRESTACION { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public decimal? MESADAFECHASTATUS { get; set; }
        public decimal? MESADAFECHASOLICITUD { get; set; }
        public decimal? CODTIPOTRAMITE { get; set; }
        public decimal? ENLACESECUNDARIO { get; set; }
        public decimal? PORCENTAJECUOTAPARTE { get; set; }
        public decimal? VALORCUOTAPARTE { get; set; }
    }
}
