/*
 * Holds a dated value for a group and element.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class ValorGrupo_MCL
    {
        public string GRUPO { get; set; }
        public string ELEMENTO { get; set; }
        public decimal VALOR { get; set; }
        /// <summary>
        /// FECHAINI is required and FECHAFIN nullable, so a row can have no end date.
        /// </summary>
        public DateTime FECHAINI { get; set; }
        public Nullable<DateTime> FECHAFIN { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
