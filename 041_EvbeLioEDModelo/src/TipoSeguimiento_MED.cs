using System;

namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Fila de TIPOSEGUIMIENTO_TED: los tipos de seguimiento.
    /// </summary>
    public class TipoSeguimiento_MED
    {
        public decimal CODTIPOSEGUIMIENTO { get; set; }
    }
}
