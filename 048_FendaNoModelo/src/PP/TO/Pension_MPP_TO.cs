/*
 * Holds one pension record: benefit type, resolution number and dates, filing number,
 * beneficiaries text, links, payment amounts at several dates, assigned user, procedure type, and
 * a share percentage with its value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class Pension_MPP_TO
    {
        /// <summary>
        /// Only CODPENSION and CODTIPOPRESTACION are non-nullable; every other field here may be
        /// null.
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
