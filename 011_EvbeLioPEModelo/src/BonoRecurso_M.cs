using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Recurso contra un acto de bono en pantalla (PE/BonoActo/Recurso, BonoActoPrc.CargarRecurso/InsertarRecurso):
    /// los datos del solicitante, la observacion del nuevo recurso y los recursos ya registrados.
    /// </summary>
    public class BonoRecurso_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodBonoActo { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Empleado { get; set; }
        public string Observaciones { get; set; }
        public List<BonoRecurso_MPE> BonoRecursoLista { get; set; }
    }
}
