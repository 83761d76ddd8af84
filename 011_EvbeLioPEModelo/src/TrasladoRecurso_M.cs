using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Recurso contra un acto de traslado en pantalla (PE/TrasladoActo/Recurso, TrasladoActoPrc.CargarRecurso/InsertarRecurso):
    /// los datos del solicitante, la observacion del nuevo recurso y los recursos ya registrados.
    /// </summary>
    public class TrasladoRecurso_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTrasladoActo { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Empleado { get; set; }
        public string Observaciones { get; set; }
        public List<TrasladoRecurso_MPE> TrasladoRecursoLista { get; set; }
    }
}
