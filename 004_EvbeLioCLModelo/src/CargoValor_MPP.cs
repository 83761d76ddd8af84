/*
 * Plain data holder with the same members as CargoE except CODCARGOEMPRESA. BASICO, BASICOANT and
 * both PORCENTAJE values default to 0.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class CargoValor_MPP
    {

        public String CODCARGO
        {
            get;
            set;
        }

        public DateTime FECHAINI
        {
            get;
            set;
        }

        /// <summary>
        /// An unset end date reads as null, while an unset FECHAINI reads as DateTime.MinValue.
        /// </summary>
        public DateTime? FECHAFIN
        {
            get;
            set;
        }

        public decimal BASICO
        {
            get;
            set;
        }

        public decimal BASICOANT
        {
            get;
            set;
        }

        public String GRADO
        {
            get;
            set;
        }

        public decimal CODESQUEMA
        {
            get;
            set;
        }

        public decimal PORCENTAJESGP
        {
            get;
            set;
        }

        public decimal PORCENTAJERP
        {
            get;
            set;
        }
    }
}
