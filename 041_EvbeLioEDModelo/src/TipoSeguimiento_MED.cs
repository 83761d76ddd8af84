using System;

namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Fila de TIPOSEGUIMIENTO_TED: los tipos de seguimiento, codigo y nombre (como EvaluacionEstado_MED).
    /// </summary>
    public class TipoSeguimiento_MED
    {
        public decimal CODTIPOSEGUIMIENTO { get; set; }
        public string TIPOSEGUIMIENTO { get; set; }
    }
}
