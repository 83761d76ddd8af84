using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Actos administrativos de la prestación de un pensionado (PensionadoConsultaPrc.CargarInformacionActos, PensionadoConsultaController.ConsultarActos).
    /// </summary>
    public class PensionadoConsultaActos
    {
        public decimal NumVinculacion { get; set; }
        public List<PensionadoConsultaActo> PensionadoConsultaActoLista { get; set; }
    }
}
