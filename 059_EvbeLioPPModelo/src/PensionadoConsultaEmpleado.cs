using System.Collections.Generic;
using PensionadoRepresentante_MPP = FendaNo.Modelo.Pensionado.PensionadoRepresentante_MPP;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Consulta de un pensionado o beneficiario (PensionadoConsultaPrc.CargarInformacionEmpleado, CargarInformacionBeneficiario;
    /// PensionadoConsultaController.Consultar, ConsultarBeneficiario, ReversarNomina). FendaNo.Modelo.PE.PensionadoConsultaEmpleado
    /// es la de otra versión (cuatro textos).
    /// </summary>
    public class PensionadoConsultaEmpleado
    {
        public decimal NumVinculacion { get; set; }
        public PensionadoConsultaPersona PensionadoConsultaPersona { get; set; }
        public PensionadoConsultaPersona Causante { get; set; }
        public List<PensionadoConsultaBeneficiario> PensionadoConsultaBeneficiarioLista { get; set; }
        public PensionadoRepresentante_MPP PensionadoRepresentante { get; set; }
        public List<NovPeriodica_M> ListaLibranzasActivas { get; set; }
        public string ActivarReversar { get; set; }
        public string Observacion { get; set; }
        public string Modulo { get; set; }
    }
}
