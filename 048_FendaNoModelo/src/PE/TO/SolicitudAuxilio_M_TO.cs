/*
 * Gathers what a benefit request form shows or submits: the Prestacion_M_TO, Auxilio_M_TO,
 * PrestacionInfo_M_TO, Apoderado and external applicant models, beneficiaries and a response
 * record, plus flags for which actions are allowed. The section models with Dto methods each take
 * a benefit code to build their records.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class SolicitudAuxilio_M_TO
    {
        public Prestacion_M_TO Prestacion { get; set; }
        public Auxilio_M_TO Auxilio { get; set; }
        public PrestacionInfo_M_TO PrestacionInfo { get; set; }
        public AuxilioApoderado_M_TO Apoderado { get; set; }
        public AuxilioSolicitanteExterno_M_TO SolicitanteExterno { get; set; }
        public List<AuxilioBeneficiario_L_TO> Beneficiarios { get; set; }
        /// <summary>
        /// Only AuxilioRespuesta starts non-null; the other section objects and both lists stay
        /// null until assigned.
        /// </summary>
        public AuxilioRespuesta_MPE AuxilioRespuesta { get; set; } = new AuxilioRespuesta_MPE();
     
        public bool PuedeDesistir { get; set; }
        public bool PuedeEditar { get; set; }
        public bool PuedeGestionar { get; set; }
        public bool PuedeAdjuntar { get; set; }
        public bool AutorizaNotificacion { get; set; }
        public string TextoAutorizaNotificacion { get; set; }
        public decimal CodEstadoPaso { get; set; }
        /// <summary>
        /// Set to false explicitly, which is also the bool default.
        /// </summary>
        public bool EsOrdenValido { get; set; } = false;
        public string Observacion { get; set; }
        public string Suspendido { get; set; }
        public bool ControlAmparo { get; set; }
        public List<PrestacionObs_MPE> ObservacionEmpleadoLista { get; set; }
        public bool HabilitarTodasLasOpciones { get; set; }
        public  bool HabilitarOtrosDocumentos { get; set; }
        public bool MostrarOtrosDocumentos { get; set; }

    }
}
