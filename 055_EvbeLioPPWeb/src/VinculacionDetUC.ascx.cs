/*
 * Declares the fields, constants and private auto-properties of the partial user control
 * VinculacionDetUC, with no methods. Most members are protected Web Forms controls for the form's
 * text boxes, drop-down lists, check boxes, panels, buttons, labels, hidden fields and a grid. The
 * private members hold state for the control: a Motor and a SeguridadBD object, mode strings,
 * flags, a date limit, lists, two untyped origin objects and a configuration reader. The constants
 * are bit-valued reference codes and fixed string codes.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Web;

using EVROLIN.HG.Comun;

using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.Modelo;

using EvbeLio.EO.Proceso;

using EvbeLio.EO.Modelo;

using EvbeLio.FM.Modelo;

using EvbeLio.HG.Modelo;

using EvbeLio.PE.Modelo;

using EvbeLio.TL.Proceso;

using EvbeLio.TL.Modelo;

using EvbeLio.GE.BD;

using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;

using Newtonsoft.Json;


namespace EvbeLio.PP.Web
{
    public partial class VinculacionDetUC : IUserControl
    {
        #region Variables del Formulario
        /// <summary>
        /// Protected control fields follow the Web Forms pattern: a member whose name matches a
        /// control ID in the .ascx markup is assigned by the generated page class, so renaming a
        /// field means renaming the matching ID too.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtFechaInicial;
        protected System.Web.UI.WebControls.TextBox txtFechaFinal;
        protected System.Web.UI.WebControls.DropDownList ddlCodEsquema;
        protected System.Web.UI.WebControls.DropDownList ddlCodFrecuencia;
        protected System.Web.UI.WebControls.DropDownList ddlCodTurno;
        protected System.Web.UI.WebControls.TextBox txtCodDependencia;
        protected System.Web.UI.WebControls.Label lblCodTurno;
        protected System.Web.UI.WebControls.Button btnCodDependencia;
        protected System.Web.UI.WebControls.DropDownList ddlCodArea;


        #region Define Control HTML
        /// <summary>
        /// This region is nested inside the form-variables region; regions only group code in the
        /// editor and change neither scope nor behaviour.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtCodCentroCosto;
        protected System.Web.UI.WebControls.Button btnCodCentroCosto;
        protected System.Web.UI.WebControls.TextBox txtCodCiudadUbicacionLaboral;
        protected System.Web.UI.WebControls.Button btnCodCiudadUbicacionLaboral;
        #endregion Control HTML

        protected System.Web.UI.WebControls.DropDownList ddlCodSucursal;
        protected System.Web.UI.WebControls.DropDownList ddlCodActoAdministrativo;
        protected System.Web.UI.WebControls.TextBox txtFechaActoAdministrativo;
        protected System.Web.UI.WebControls.CheckBox chkManejaPuntos;
        protected System.Web.UI.WebControls.CheckBox chkIgnorarCronograma;
        protected System.Web.UI.WebControls.CheckBox chkReliq;
        protected System.Web.UI.WebControls.CheckBox chkProrroga;

        /// <summary>
        /// HiddenField values travel to the browser and back on each postback, so these reference
        /// keys persist between requests as form values, without session state.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdRefCodEmpleado;
        protected System.Web.UI.WebControls.HiddenField hdRefNumVinculacion;
        protected System.Web.UI.WebControls.HiddenField hdRefVinculaciondet;
        protected System.Web.UI.WebControls.Panel pnlMensajeEncabezado;
        protected System.Web.UI.WebControls.HiddenField hdEsPortabilidad;
        protected System.Web.UI.WebControls.Panel pnlMensajePie;
        protected System.Web.UI.WebControls.Label lblCodDependenciaEncargo;
        protected System.Web.UI.WebControls.Label lblCodCentroCostoEncargo;
        protected System.Web.UI.WebControls.Label lblCodEncargo;
        protected System.Web.UI.WebControls.Label lblGradoEncargo;
        protected System.Web.UI.WebControls.Label lblBasicoEncargo;

        // plantilla de cargos
        protected System.Web.UI.WebControls.TextBox txtCodPosicion;
        protected System.Web.UI.WebControls.TextBox txtPosicion;
        protected System.Web.UI.WebControls.Button btnCodPosicion;
        protected System.Web.UI.WebControls.Panel pnlPosicion;

        #endregion

        /// <summary>
        /// HtmlGenericControl gives server access to a plain HTML element marked runat=server,
        /// unlike the WebControls fields around it.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl idCiudadUbicacionLaboral;

        /// <summary>
        /// Declared without an initializer, so it holds null until some code assigns it.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        #region Constantes y variables
        /// <summary>
        /// Mode, insertion type and origin are plain strings, so the type does not restrict which
        /// values they can take.
        /// </summary>
        private string sModo;
        private string sTipoInsercion;
        private string sOrigen;
        #endregion

        /// <summary>
        /// Both flags start false for each new instance, because fields default to zero values.
        /// </summary>
        private bool bManejoContratistas;
        private bool bRequiereFechaFin;

        /// <summary>
        /// Until assigned, this holds DateTime.MinValue, the DateTime default.
        /// </summary>
        private DateTime dFechaIniLimite;

        /// <summary>
        /// AppSettingsReader reads keys from the appSettings section of the configuration file and
        /// converts them through GetValue, throwing when a key is missing.
        /// </summary>
        private System.Configuration.AppSettingsReader configurationAppSettings;

        /// <summary>
        /// Null until assigned, like Motor.
        /// </summary>
        private EVROLIN.HG.BD.SeguridadBD oSeguridad;
        /// <summary>
        /// The only public member declared here; it is a fixed integer code.
        /// </summary>
        public const int C_ACTIVACION_LDAP = 27;
        /// <summary>
        /// The values 1 and 2 are separate bits, so they can be combined with | and tested with
        /// &amp; without overlapping.
        /// </summary>
        private const int T_REF_NOVINCREMENTO = 1;
        private const int T_REF_NOVTIPO = 2;

        /// <summary>
        /// Each reference type is a distinct power of two (1, 2, 4, 8, 16, 32), so one integer can
        /// hold any mix: T_REF_ENCARGO | T_REF_EXTERNA | T_REF_OCUVACANTETEMP is 1 + 4 + 16 = 21;
        /// then 21 &amp; T_REF_EXTERNA gives 4, which is nonzero, while 21 &amp; T_REF_INTERNA
        /// gives 0.
        /// </summary>
        private const int T_REF_ENCARGO = 1;
        private const int T_REF_INTERNA = 2;
        private const int T_REF_EXTERNA = 4;
        private const int T_REF_GENVACANTETEMP = 8;
        private const int T_REF_OCUVACANTETEMP = 16;
        private const int T_REF_ADECUAMSIMULT = 32;

        /// <summary>
        /// Fixed string codes kept as constants, so every use of them has the same spelling.
        /// </summary>
        private const string sCodObligatorioActoAdm = "PPViDNovedad";
        private const string sObligatorioPosesion = "PPVinPosesion";


        private const string sCodObligatorioDedicacionLaboral = "PPVinDedicacion";
        private const string sCodObligatorioTurno = "PPVinTurno";

        private const string sCodObligatorioGrupoRiesgo = "PPVinGrupoR";

        /// <summary>
        /// Fixed display text; String and string are the same type.
        /// </summary>
        private const String ITEM_NINGUNO = "(ninguno)";

        /// <summary>
        /// Has no access modifier, so it is private by default.
        /// </summary>
        string sIgnorarCronograma;

        protected TextBox txtRefCodEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodDedicacionLaboral;
        protected Label lblCodDedicacionLaboral;

        /// <summary>
        /// Both are typed as Object, so any value fits, but a cast is needed before members of the
        /// stored value can be used; both start null.
        /// </summary>
        private Object oDetOrigen = null;
        private Object oDetOrigen2 = null;

        #region "Variables declaradas en el control"
        protected System.Web.UI.WebControls.TextBox TextBox1;
        protected System.Web.UI.WebControls.Button btnRefCodEmpleado;
        protected Panel Panel1;
        protected TextBox txtCodCargoEmpresa;
        protected Button btnCodCargoEmpresa;
        protected TextBox txtCargoEmpresa;
        protected TextBox txtBasico;
        protected TextBox txtCodEncargo;
        protected Button btnCodEncargo;
        protected TextBox txtEncargo;
        protected TextBox txtBasicoEncargo;
        protected TextBox txtRefEmpleado;
        protected Label lblMensajes;
        protected TextBox txtFechaCreacion;
        protected Button btnAceptar;
        protected TextBox txtTipoReg;
        protected CheckBox chkNoConfirmado;
        protected TextBox txtNumeroActoAdministrativo;
        protected TextBox txtHorasTrab;
        protected TextBox txtCiudadUbicacionLaboral;
        protected TextBox txtCentroCosto;
        protected TextBox txtObs;
        protected TextBox txtDependencia;
        protected DropDownList ddlCodVinculacionTipo;
        protected Label lblCodGrupoRiesgo;
        protected DropDownList ddlCodGrupoRiesgo;
        protected DropDownList ddlCodNivelDicta;
        protected DropDownList ddlCodAreaEducativaTecnica;
        protected DropDownList ddlCodNivelEducacion;
        protected DropDownList ddlCodAreaEducativa;
        protected Panel pnlEsquemaPago;
        protected DropDownList ddlCodNivelContratacion;
        protected TextBox txtEmpleado;
        protected DropDownList ddlGrado;
        protected DropDownList ddlGradoEncargo;
        protected DropDownList ddlNumVinculacion;
        protected TextBox txtFechaInicialLiq;
        protected Label lblFechaIniliq;
        protected TextBox txtFechaFinalLiq;
        protected DropDownList ddlCodSituacionLaboral;
        protected DropDownList ddlCodVinculacionNovedad;
        protected TextBox txtFechaLiqRetroActivo;
        protected TextBox TextBox2;
        protected Label lblActoAdministrativo;
        protected Label lblFechaActoAdministrativo;
        protected Label lblNumeroActoAdministrativo;
        protected CheckBox chkHistorico;
        protected TextBox txtOtraAreaEducativaTecnica;
        protected Label lblOtraAreaEducativaTecnica;
        protected Panel pnlOtraAreaEducativaTecnica;
        protected CheckBox chkMarcarLiq;
        /// <summary>
        /// A private bool among the protected controls; it is not a control and starts false.
        /// </summary>
        private bool Confirmado;
        protected Panel pnlReferencia;
        protected TextBox txtCodDependenciaEncargo;
        protected Button btnDependenciaEncargo;
        protected TextBox txtDependenciaEncargo;
        protected TextBox txtCodCentroCostoEncargo;
        protected Button btnCentroCostoEncargo;
        protected TextBox txtCentroCostoEncargo;
        protected Panel pnlSituacionEncargo;
        protected TextBox txtRefSitLabAnt;
        protected Panel pnlOcurrencia;
        protected TextBox txtCodOcurrencia;
        protected Button btnOcurrencia;
        protected TextBox txtOcurrencia;
        protected TextBox txtCodOcurrenciaRef;
        protected Button btnOcurrenciaRef;
        protected TextBox txtOcurrenciaRef;
        protected Panel pnlOcurrenciaRef;
        protected TextBox txtCodOcurrenciaActual;
        protected TextBox txtCodOcurrenciaRefActual;
        protected Label lblOcurrencia;
        protected Label lblOcurrenciaRef;
        protected CheckBox chkAplicaOcurrencia;
        protected CheckBox chkllenadoOcurrenciaActivo;
        /// <summary>
        /// These are separate fields from hdRefNumVinculacion and hdRefVinculaciondet above, so
        /// each pair holds its own values.
        /// </summary>
        protected HiddenField hdNumVinculacion;
        protected HiddenField hdVinculacionDet;
        protected Panel pnlAsignacionDependenciasFunciones;
        protected GridView gvDatos;
        protected Button btnCodDependenciaModal;
        protected TextBox txtCodDependenciaModal;
        protected TextBox txtDependenciaModal;
        protected TextBox txtCodCargoEmpresaModal;
        protected TextBox txtCargoEmpresaModal;
        protected Button btnCodCargoEmpresaModal;
        protected Button btnAgregarDependenciaFuncion;
        protected Button btnModalAsignacionDependenciasFunciones;
        protected TextBox txtFechaInicialModal;
        protected TextBox txtFechaFinalModal;
        /// <summary>
        /// HiddenField.Value is a string, so a row index kept here must be parsed to an int before
        /// it can serve as an index.
        /// </summary>
        protected HiddenField hfRowIndex;
        /// <summary>
        /// Neither list has an initializer, so both are null until created; calling Add or
        /// enumerating before that throws NullReferenceException.
        /// </summary>
        private List<string> lstCodEsqDet;
        private List<DataRow> lstSubConjDetItems;
        /// <summary>
        /// Boolean is the same type as bool and defaults to false.
        /// </summary>
        private Boolean bFechas;
        /// <summary>
        /// Private auto-properties, reachable only inside this class; ObsAumento and DependenceName
        /// start null, isAutoFillOcurrence false.
        /// </summary>
        private string ObsAumento { get; set; }
        private bool isAutoFillOcurrence { get; set; }
        private string DependenceName { get; set; }
        /// <summary>
        /// Starts at 0; decimal stores base-10 values exactly, so a value such as 0.1 keeps no
        /// binary rounding error.
        /// </summary>
        private decimal DependenceLevel { get; set; }

        #endregion "Variables declaradas en el control"
    }
}
