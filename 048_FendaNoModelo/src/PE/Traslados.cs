/*
 * Holds three traslado rows keyed by CODPRESTACION: a user assignment, a document criterion check
 * and an uploaded document.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    public class TrasladoAsignacionDet_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTRASLADOASIGNACION { get; set; }
        public string USUARIO { get; set; }
        /// <summary>
        /// FECHA is non-nullable, so an unset assignment date reads as DateTime.MinValue.
        /// </summary>
        public DateTime FECHA { get; set; }
        public string USUARIOASIGNA { get; set; }
    }

    public class TrasladoDocCriterio_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        /// <summary>
        /// CUMPLE, like ESVALIDO below, is a string rather than a bool, so checks on either compare
        /// text.
        /// </summary>
        public string CUMPLE { get; set; }
        public decimal FASE { get; set; }
    }

    public class TrasladoDocumento_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        public string ESVALIDO { get; set; }
    }
}
