/*
 * Holds a header row with two process numbers and optional administrative act fields. Its first
 * two members match VacacionesAplazadasDet_MCL by name and type.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class VacacionesAplazadas_MCL
    {
        #region atributos
        public decimal NUMVINCULACION { get; set; }
        public decimal PROCESOAPLAZAMIENTO { get; set; }
        public decimal PROCESOREF { get; set; }
        /// <summary>
        /// Same three act fields and types as in Dependencia_MEO.
        /// </summary>
        public Nullable<decimal> CODACTOADMINISTRATIVO { get; set; }

        public Nullable<DateTime> ACTOADMINISTRATIVOFECHA { get; set; }

        public string ACTOADMINISTRATIVONUMERO { get; set; }
        #endregion
    }
}
