/*
 * Plain data holder with no logic. CODCONCEPTOGRUPO, CODCONCEPTO, FORMULA, TIPOCONCEPTO and
 * TIPORETACT are strings. PRIORIDADDESCUENTO and PRIORIDAD are separate non-nullable decimals that
 * read as 0 when unset.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class Formula_MRVCL
    {
        public String CODCONCEPTOGRUPO
        {
            get;
            set;
        }

        public String CODCONCEPTO
        {
            get;
            set;
        }
      

        public String FORMULA
        {
            get;
            set;
        }

        public decimal PRIORIDADDESCUENTO
        {
            get;
            set;
        }

        public String TIPOCONCEPTO
        {
            get;
            set;
        }

        public decimal PRIORIDAD
        {
            get;
            set;
        }

        public String TIPORETACT
        {
            get;
            set;
        }
    }
}
