/*
 * Lookup records for benefit, procedure, document, pension and escalation types, each a numeric
 * code with its text and, for some, extra flags or a parent code. The types share no base class,
 * so identically shaped ones such as the procedure types are not interchangeable and must be
 * mapped field by field. Properties use upper-case names, and flags are held as strings rather
 * than bool.
 */
namespace FendaNo.Modelo.PE
{
    #region Tipos Prestacion OTROS TIPOS

    /// <summary>
    /// Document-type record whose key is CODTIPODOCUMENTOPRE instead of CODTIPODOCUMENTO.
    /// </summary>
    public class TipoDocumentoPre_MPE
    {
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string TIPODOCUMENTOPRE { get; set; }
        public string OBSERVACIONES  { get; set; }
    }
    public class TipoDocumento_MPE
    {
        public decimal CODTIPODOCUMENTO { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string OBSERVACIONES { get; set; }
    }
    /// <summary>
    /// Unlike the other document-type records, this one has no OBSERVACIONES field.
    /// </summary>
    public class TipoDocumento_MPP
    {
        public decimal CODTIPODOCUMENTO { get; set; }
        public string TIPODOCUMENTO { get; set; }
    }
    public class TipoDocumento_MTH
    {
        public decimal CODTIPODOCUMENTO { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string OBSERVACIONES { get; set; }
    }

    /// <summary>
    /// The key is named CODTIPOESC, not CODTIPOESCALAMIENTO, so name-based binding must use that
    /// spelling.
    /// </summary>
    public class TipoEscalamiento_MTH
    {
        public decimal CODTIPOESC{ get; set; }
        public string TIPOESCALAMIENTO { get; set; }
    }
    public class TipoFuncionario_MPE
    {
        public decimal CODTIPOFUNCIONARIO { get; set; }
        public string TIPOFUNCIONARIO { get; set; }
    }
    public class TipoIndexacion_MPE
    {
        public decimal CODTIPOINDEXACION { get; set; }
        public string TIPOINDEXACION { get; set; }
    }
    public class TipoInstanciaTutela_MPE
    {
        public decimal CODTIPOINSTANCIA { get; set; }
        public string TIPOINSTANCIA { get; set; }
    }
    public class TipoOrigenEscalamiento_MTH
    {
        public decimal CODTIPOORIGENESC { get; set; }
        public string TIPOORIGEN { get; set; }
    }
    public class TipoOTFallo_MPE
    {
        public decimal CODTIPOFALLO { get; set; }
        public string TIPOFALLO { get; set; }
    }
    public class TipoOTInstancia_MPE
    {
        public decimal CODTIPOINSTANCIA { get; set; }
        public string TIPOINSTANCIA { get; set; }
    }
    /// <summary>
    /// Has no text description of its own; it links a CODTIPOPRESTACION to a CODTIPOTRAMITE and
    /// carries settings for that pair. Nothing here prevents two entries with the same pair.
    /// </summary>
    public  class TipoOTXTipoTramite_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        /// <summary>
        /// VALIDACERT and HABILITARHL are string flags; this type does not fix their accepted
        /// values.
        /// </summary>
        public string VALIDACERT { get; set; }
        /// <summary>
        /// Both codes are nullable, so a pair may have no CODTIPOPAGO or no CODHOMOLOGOPENSIONADO.
        /// </summary>
        public decimal? CODTIPOPAGO { get; set; }
        public decimal? CODHOMOLOGOPENSIONADO { get; set; }
        public string HABILITARHL { get; set; }
    }
    public class TipoPagoAuxilio_MPE
    {
        public decimal CODTIPOPAGO { get; set; }
        public string TIPOPAGO { get; set; }
    }
    /// <summary>
    /// Besides its own code, carries a CODCATEGORIAPENSION and an ESCATEGORIA string flag; no rule
    /// here ties the two together.
    /// </summary>
    public  class TipoPension_MPE
    {
        public decimal CODTIPOPENSION { get; set; }
        public string TIPOPENSION { get; set; }
        public decimal CODCATEGORIAPENSION { get; set; }
        public string  SIGLA  { get; set; }
        public string  ESCATEGORIA { get; set; }
    }
    public class TipoPersonaAuxilio_MPE
    {
        public decimal CODTIPOPERSONA { get; set; }
        public string TIPOPERSONA { get; set; }
    }
    public class TipoPreOtroDocumento_MPE
    {
        public decimal CODTIPOPREOTRODOCUMENTO { get; set; }
        public string TIPOPREOTRODOCUMENTO { get; set; }
    }

    /// <summary>
    /// CODTIPOPRESTACIONPADRE is nullable, so an entry may stand without a parent code; ANIOSATRAS
    /// is also optional.
    /// </summary>
    public  class TipoPrestacionAuxilio_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public decimal? CODTIPOPRESTACIONPADRE { get; set; }
        /// <summary>
        /// APLICAUSUARIOEXTERNO and TIPOFINALIZACION are free strings, with no set of allowed
        /// values defined here.
        /// </summary>
        public string APLICAUSUARIOEXTERNO { get; set; }
        public decimal? ANIOSATRAS { get; set; }
        public string LETRA { get; set; }
        public string TIPOFINALIZACION { get; set; }
    }

    public class TipoPrestacionBono_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public decimal? CODTIPOPRESTACIONPADRE { get; set; }
        public string LETRA { get; set; }
    }
    /// <summary>
    /// Carries more optional codes than the other benefit-type records: CODMOTIVOACCESOUE, OPCIONES
    /// and CODHOMOLOGO may all be null.
    /// </summary>
    public class TipoPrestacionOT_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public decimal? CODTIPOPRESTACIONPADRE { get; set; }
        public string SIGLA { get; set; }
        public decimal? CODMOTIVOACCESOUE { get; set; }
        public decimal? OPCIONES { get; set; }
        public decimal? CODHOMOLOGO { get; set; }
        public string TIPOPRE { get; set; }
    }
    public class TipoPrestacionTraslado_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public decimal? CODTIPOPRESTACIONPADRE { get; set; }
        public string LETRA { get; set; }
    }
    /// <summary>
    /// Like TipoPrestacionAuxilio_MPE it has an optional ANIOSATRAS, and it adds an ABREVIACION and
    /// an optional CODMETODOTIEMPOSERVICIO.
    /// </summary>
    public class TipoPrestacion_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public string ABREVIACION { get; set; }
        public decimal? CODTIPOPRESTACIONPADRE { get; set; }
        public decimal? OPCIONES { get; set; }
        public decimal? CODMETODOTIEMPOSERVICIO { get; set; }
      
        public string LETRA { get; set; }

        public decimal? ANIOSATRAS { get; set; }
    }

    public class TipoSolicitante_MPE
    {
        public decimal CODTIPOSOLICITANTE { get; set; }
        public string TIPOSOLICITANTE { get; set; }
    }
    public class TipoTerminoTutela_MPE
    {
        public decimal CODTIPOTERMINO { get; set; }
        public string TIPOTERMINO { get; set; }
    }
    public class TipoTramiteAuxilio_MPE
    {
        public decimal CODTIPOTRAMITE { get; set; }
        public string TIPOTRAMITE { get; set; }
        public string LETRA { get; set; }
    }
    public class TipoTramiteBono_MPE
    {
        public decimal CODTIPOTRAMITE { get; set; }
        public string TIPOTRAMITE { get; set; }
        public string LETRA { get; set; }
    }
    public class TipoTramiteEscalamiento_MTH
    {
        public decimal CODTIPOTRAMITEESC { get; set; }
        public string TIPOTRAMITE { get; set; }
    }
    public class TipoTramiteOT_MPE
    {
        public decimal CODTIPOTRAMITE { get; set; }
        public string TIPOTRAMITE { get; set; }
        public string LETRA { get; set; }
    }
    /// <summary>
    /// Uses CODTIPOTRAMITEPENSION and SIGLA where the other procedure types use CODTIPOTRAMITE and
    /// LETRA.
    /// </summary>
    public class  TipoTramitePension_MPE
    {
        public decimal CODTIPOTRAMITEPENSION { get; set; }
        public string TIPOTRAMITEPENSION { get; set; }
        public string SIGLA { get; set; }
    }
    /// <summary>
    /// Same shape as TipoTramite_MPE, TipoTramiteAuxilio_MPE, TipoTramiteBono_MPE and
    /// TipoTramiteOT_MPE, yet a separate type.
    /// </summary>
    public class TipoTramiteTraslado_MPE
    {
        public decimal CODTIPOTRAMITE { get; set; }
        public string TIPOTRAMITE { get; set; }
        public string LETRA { get; set; }
    }
    public class TipoTramite_MPE
    {
        public decimal CODTIPOTRAMITE { get; set; }
        public string TIPOTRAMITE { get; set; }
        public string LETRA { get; set; }
    }
    /// <summary>
    /// A single code and text pair, and the only record here with the _MCL suffix.
    /// </summary>
    public class TipoValorCesantia_MCL
    {
        public decimal CODTIPOVALORCESANTIA { get; set; }
        public string TIPOVALORCESANTIA { get; set; }
    }

    #endregion
}
