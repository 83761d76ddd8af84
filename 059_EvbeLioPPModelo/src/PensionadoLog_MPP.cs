/*
 * Log row for a vinculación: a motive code, the previous and new values as text, the date and the
 * user.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class PensionadoLog_MPP
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public decimal CODPENSIONADOLOGMOTIVO { get; set; }
        public string VALORANTERIOR { get; set; }
        public string VALOR { get; set; }
        /// <summary>
        /// Not nullable, so an unset row carries DateTime.MinValue.
        /// </summary>
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
    }
}
