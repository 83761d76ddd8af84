/*
 * Two shapes for a secondary area on a binding: AreaSecundaria_MPP has a decimal area code and a
 * transient Modo, and AreaSecundaria_MVIPP adds the area name.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class AreaSecundaria_MPP
    {
        public decimal NUMVINCULACION { get; set; }

        public decimal CODAREA { get; set; }

        public decimal PORCENTAJE { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }

        /// <summary>
        /// [NotMapped] keeps Modo out of the Entity Framework column mapping, so it travels only
        /// with the object in memory, and its values are not checked here.
        /// </summary>
        [NotMapped]
        public string Modo { get; set; }
    }

    public class AreaSecundaria_MVIPP
    {
        public decimal NUMVINCULACION { get; set; }

        /// <summary>
        /// CODAREA is decimal here and in AreaSecundaria_MPP but a string in AreaSecundaria_E, so
        /// copying between them needs a conversion.
        /// </summary>
        public decimal CODAREA { get; set; }
        public string AREA { get; set; }

        public decimal PORCENTAJE { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }
    }
}
