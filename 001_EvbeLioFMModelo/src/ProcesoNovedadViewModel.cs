using System.Collections.Generic;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// A change request with its general data and the steps of its flow.
    /// </summary>
    public class ProcesoNovedadViewModel
    {
        public decimal CodNovedad { get; set; }
        public InformacionNovedadGeneral InformacionGeneral { get; set; }
        public List<ProcesoPasoMD> ProcesoPasos { get; set; }
    }
}
