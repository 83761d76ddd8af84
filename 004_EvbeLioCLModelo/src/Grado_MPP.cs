/*
 * Plain data holder whose OPCIONES starts as an empty string rather than null. JERARQUIA,
 * CODGRADOGRUPO and CODALTERNO are nullable.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class Grado_MPP
    {
        public String CODGRADO { get; set; }

        public String GRADO { get; set; }

        public string OPCIONES { get; set; } = string.Empty;

        public Decimal? JERARQUIA { get; set; }

        public Decimal? CODGRADOGRUPO { get; set; }
       
        public Decimal? CODALTERNO { get; set; }
    }
}
