/*
 * Bundles a PrestacionEconomica_MPE and a RespuestaPrestacion_MPE with two strings and an optional
 * prescription date.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class Anticipo_TO
    {
        public PrestacionEconomica_MPE PrestacionEconomica_MPE { get; set; }
        public RespuestaPrestacion_MPE RespuestaPrestacion_MPE { get; set; }
        public string TIPOPRESTACION { get; set; }
        public string Entidad { get; set; }
        /// <summary>
        /// This is nullable, so null means no prescription date is set.
        /// </summary>
        public DateTime? FechaPrescripcion { get; set; }
    }
}
