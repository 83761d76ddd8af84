/*
 * Holds the settings for two forms: the solicitud form and the sustanciacion form. Each form has a
 * control object that bundles on/off flags, required flags, message texts, configuration values
 * and context flags. Both control classes reuse PresOTFormOnOff_MPE and PresOTFormReq_MPE. They
 * differ only in their message, configuration and context types. Every nested object is created
 * when its control object is constructed, so a new control object never has a null part unless a
 * caller assigns one.
 */
using EvbeLio.HG.Modelo;

namespace EvbeLio.PE.Modelo
{
    #region SOLICITUD

    public class FormSolicitudCtrl_DTO
    {
        public PresOTFormOnOff_MPE FormOnOff { get; set; } = new PresOTFormOnOff_MPE();
        public PresOTFormReq_MPE FormReq { get; set; } = new PresOTFormReq_MPE();
        public FormSolicitudMsjOT_DTO FormMsj { get; set; } = new FormSolicitudMsjOT_DTO();
        public FormSolicitudConfigOT_DTO FormConfig { get; set; } = new FormSolicitudConfigOT_DTO();
        public FormSolicitudContextoOT_DTO FormContexto { get; set; } = new FormSolicitudContextoOT_DTO();
    }

    public class FormSustanciacionCtrl_DTO
    {
        public PresOTFormOnOff_MPE FormOnOff { get; set; } = new PresOTFormOnOff_MPE();
        public PresOTFormReq_MPE FormReq { get; set; } = new PresOTFormReq_MPE();
        public FormSustanciacionMsjOT_DTO FormMsj { get; set; } = new FormSustanciacionMsjOT_DTO();
        public FormSustanciacionConfigOT_DTO FormConfig { get; set; } = new FormSustanciacionConfigOT_DTO();
        public FormSustanciacionContextoOT_DTO FormContexto { get; set; } = new FormSustanciacionContextoOT_DTO();
    }

    public class FormSolicitudMsjOT_DTO
    {
        public string MsjFondosPrivados { get; set; }
        public string MsjInfoFinanciera { get; set; }
        public string MsjCertificaInformacion { get; set; }
        public string MsjAutorizaNotificacion { get; set; }
        public string MsjSubmit { get; set; }

    }

    /// <summary>
    /// The sustanciacion messages have no member in common with FormSolicitudMsjOT_DTO, so each
    /// form carries its own message texts.
    /// </summary>
    public class FormSustanciacionMsjOT_DTO
    {
        public string MsjActualizarLiquidar { get; set; }
        public string MsjObservacionDocumentos { get; set; }

    }

    /// <summary>
    /// Configuration values are stored as plain strings, and none of these classes parses them.
    /// </summary>
    public class FormSolicitudConfigOT_DTO
    {
        public string ConfPorcentajeInvalidezBeneficiario { get; set; }
        public string ConfTipoDocumentoMenor { get; set; }

    }

    public class FormSustanciacionConfigOT_DTO
    {
        public string ConfMotivosHabilitarRegimenParcial { get; set; }

    }

    /// <summary>
    /// The context flags are booleans that default to false, so a new instance reports
    /// EsUsuarioExterno and RequiereCertificado as false until they are set.
    /// </summary>
    public class FormSolicitudContextoOT_DTO
    {
        public bool EsUsuarioExterno { get; set; }
        public bool RequiereCertificado { get; set; }
    }

    /// <summary>
    /// Shares EsUsuarioExterno with the solicitud context and adds six flags for the sustanciacion
    /// actions; all seven start as false.
    /// </summary>
    public class FormSustanciacionContextoOT_DTO
    {
        public bool EsUsuarioExterno { get; set; }
        public bool HabilitarActualizarLiquidar { get; set; }
        public bool HabilitarOtrosDocumentos { get; set; }
        public bool MostrarOtrosDocumentos { get; set; }
        public bool EsSuspendido { get; set; }
        public bool EsOrdenValido { get; set; }
        public bool HabilitarBotonesDevolverRechazar { get; set; }
    }

    #endregion
}
