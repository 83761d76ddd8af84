using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Información de un pensionado, de las demás personas de su pensión y de su prestación (PensionadoConsultaPrc.CargarPensionadoInformacion).
    /// </summary>
    public class PensionadoInformacion_M
    {
        public decimal NumVinculacion { get; set; }
        public PensionadoPersona_M PensionadoPersona { get; set; }
        public List<PensionadoPersona_M> PensionadoOtrasPersonasLista { get; set; }
        public PensionPrestacion_M PensionPrestacion { get; set; }
    }
}
