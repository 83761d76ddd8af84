/*
 * Process history row for an economic benefit. It holds the current step, step state and benefit
 * state, plus creation date and user and optional modification date and user.
 */
using FendaNo.Modelo.Particular.PE;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.PE
{
    public class ProcesoPrestacion_MPE
    {
        public decimal CODPROCESOPRESTACION { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODPROCESOPASO { get; set; }
        public decimal CODESTADOPASO { get; set; }
        /// <summary>
        /// FECHA is non-nullable and reads DateTime.MinValue if it is never set. FECHAMODIFICACION
        /// is nullable.
        /// </summary>
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; } = null!;
        public DateTime? FECHAMODIFICACION { get; set; }
        /// <summary>
        /// USUARIOMODIFICACION is non-nullable but starts as null through null!, even when no
        /// modification date exists.
        /// </summary>
        public string USUARIOMODIFICACION { get; set; } = null!;
        public decimal CODESTADOPRESTACION { get; set; }
    }
}
