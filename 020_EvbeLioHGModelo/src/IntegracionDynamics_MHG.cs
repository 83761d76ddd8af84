/*
 * Describes a nested payload in three levels. IntegracionDynamics_MHG wraps one
 * RegistrarDiario_MHG, which carries a flag, two strings and a list of ListaDiario_MHG lines, and
 * each line carries a list of Dimension_MHG string pairs. The constructors create the empty lists,
 * so a fresh object can be filled with Add without first checking for null.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.HG.Modelo
{
   public class IntegracionDynamics_MHG
    {
        /// <summary>
        /// No initializer here, so this property is null until a caller assigns it, unlike the
        /// lists below.
        /// </summary>
        public RegistrarDiario_MHG RegistrarDiario { get; set; }
    }

    public class RegistrarDiario_MHG
    {
        public RegistrarDiario_MHG()
        {
            listaDiario = new List<ListaDiario_MHG>();
        }

        public bool soloRegistrar { get; set; }
        public string tipoDiario { get; set; }
        public string numero { get; set; }
        /// <summary>
        /// The constructor fills this, but the setter still accepts null, so code that replaces the
        /// list can bring the null case back.
        /// </summary>
        public List<ListaDiario_MHG> listaDiario { get; set; }

        public class ListaDiario_MHG
        {
            public ListaDiario_MHG()
            {
                dimension = new List<Dimension_MHG>();
            }
            public DateTime fecha { get; set; }
            public string codConcepto { get; set; }
            public string cuenta { get; set; }
            public string descripcion { get; set; }
            public string divisa { get; set; }
            public string naturaleza { get; set; }
            public string perfilContab { get; set; }
            public string taxGroup { get; set; }
            public string taxItemGroup { get; set; }
            public string taxCode { get; set; }
            public string tipoLineaDiario { get; set; }
            /// <summary>
            /// The amount is a decimal, while Dimension_MHG.valor is a string.
            /// </summary>
            public decimal valor { get; set; }
            public List<Dimension_MHG> dimension { get; set; }

            public class Dimension_MHG
            {
                public string dimension { get; set; }
                public string valor { get; set; }
            }
        }
    }
}
