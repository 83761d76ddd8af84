/*
 * Plain data holder for a VALOR tied to CODVARIABLE. FECHAFIN and CODESQUEMA are nullable, while
 * FECHAINI, VALOR and SECUENCIA default to DateTime.MinValue, 0 and 0.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class VariableEsquema_MCL
    {
        public DateTime FECHAINI
        {
            get;
            set;
        }

        public String CODVARIABLE
        {
            get;
            set;
        }

        public DateTime? FECHAFIN
        {
            get;
            set;
        }

        public decimal? CODESQUEMA
        {
            get;
            set;
        }


        public decimal VALOR
        {
            get;
            set;
        }

        public decimal SECUENCIA
        {
            get;
            set;
        }
    }
}
