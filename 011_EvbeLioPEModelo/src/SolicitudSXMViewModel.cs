using System.Collections.Generic;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Solicitud de sanción por mora (un trámite de otros trámites): los datos de la solicitud de otros trámites más los
    /// embargos del docente, su consulta en la registraduría y las prestaciones de referencia con su prescripción.
    /// </summary>
    public class SolicitudSXMViewModel : SolicitudOTViewModel
    {
        public DatosEmpleadoRegSXM DatosRegistraduria { get; set; }
        public List<InformacionEmbargosSXM> ListaEmbargos { get; set; } = new List<InformacionEmbargosSXM>();
        public string ObservacionEmbargo { get; set; }
        public List<PrestacionPrescripcionSXM> PrestacionPrescripcion { get; set; } = new List<PrestacionPrescripcionSXM>();
        public bool Prescrita { get; set; }
        public bool EncenderCamposCes { get; set; }
    }
}
