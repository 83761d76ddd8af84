using System;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila de FAMISANAR_TCL (PPContexto): la llave que PPContexto configura.
    /// </summary>
    public class Famisanar_MPP
    {
        public decimal NUMDOCUMENTO { get; set; }
        public decimal NUMDOCUMENTOTITULAR { get; set; }
        public DateTime PERIODOINICIAL { get; set; }
        public DateTime PERIODOFINAL { get; set; }
    }
}
