using System.Collections.Generic;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Expediente (documentos) de la prestación de un pensionado (PensionadoConsultaPrc.CargarInformacionExpediente, PensionadoConsultaController.Expediente).
    /// </summary>
    public class PensionadoConsultaExpediente
    {
        public decimal NumVinculacion { get; set; }
        public List<ConsultaExpedienteDocumento> ConsultaExpedienteDocumentoLista { get; set; }
        public List<PreOtroDocumentoItem_M> PreOtroDocumentoLista { get; set; }
    }
}
