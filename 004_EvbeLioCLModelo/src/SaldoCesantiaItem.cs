/*
 * Six non-nullable decimals, so each amount reads as 0 when unset.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Item para guardar los totales de cesantias.
    /// </summary>
    public class SaldoCesantiaItem
    {
        public Decimal CODEMPLEADO { get; set; }

        public Decimal CODENTIDAD { get; set; }

        public Decimal VALORCESANTIAS { get; set; }

        public Decimal VALORPRESTACIONESPAR { get; set; }

        /// <summary>
        /// The FNA pair is held in separate fields beside VALORCESANTIAS and VALORPRESTACIONESPAR.
        /// </summary>
        public Decimal VALORCESANTIASFNA { get; set; }

        public Decimal VALORPRESTACIONESPARFNA { get; set; }
    }
}
