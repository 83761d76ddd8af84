/*
 * Records one prestación passing through a ruling process step, with step state, ruling state and
 * the users and dates for creation and last change.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ProcesoFallo_MPE
    {
        /*PK*/
        public decimal CODPROCESO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODPROCESOPASO { get; set; }
        public decimal CODESTADOPASO { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
        /// <summary>
        /// The modification date is non-nullable and defaults to DateTime.MinValue when unset.
        /// </summary>
        public DateTime FECHAMODIFICACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public decimal CODESTADOPASOFALLO { get; set; }
    }
}
