/*
 * Plain data holder. CODEMPLEADO, CODENTIDAD and PERIODO always carry a value, 0 by default, while
 * NUMVINCULACION is nullable.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class PrescripcionesItem
    {

        public Decimal CODEMPLEADO
        {
            get;
            set;
        }

        public Decimal CODENTIDAD
        {
            get;
            set;
        }

        public Decimal PERIODO
        {
            get;
            set;
        }

        public Decimal? NUMVINCULACION
        {
            get;
            set;
        }
        
    }
}
