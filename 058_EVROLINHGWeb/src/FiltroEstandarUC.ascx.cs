/*
 * A web user control that runs a filter query, binds the result to a GridView and lets a host page
 * react to actions on each row. The grid starts with a fixed block of nine template columns of
 * per-row buttons and a checkbox, followed by the data columns. Rows can be loaded in three ways:
 * from a WHERE fragment (CargarDatos), from a hand-built FROM clause (CargarDatosFrom) or from a
 * parameterized command (CargarDatosCommand). Each load stores its input and a mode flag in
 * ViewState, so that paging, sorting, deleting, exporting and OnPreRender can run the same query
 * again on later postbacks. Page_Init must create Motor from the session certificate before any of
 * these run. When the parent implements IUserControlFiltro, it receives deletions and user
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvbeLio.Rpt.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EVROLIN.HG.Web
{
    public partial class FiltroEstandarUC : UserControl
    {
        // IMPORTANTE: Motor se inicializa en Init en lugar del generador
        private Motor Motor;

        /// <summary>
        /// Init runs before Load and before the postback event handlers, so Motor exists for every
        /// later member that queries or builds commands; it casts whatever is stored under the
        /// session key "Certificado". The panel stays hidden until one of the load methods makes it
        /// visible.
        /// </summary>
        private void Page_Init(object sender, EventArgs e)
        {
            // Inicializa la instancia de motor usando la sesión
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            
            // Ocultamos el panel al inicio
            panelExpandible.Visible = false;
        }
        #region manejo sql delegado

        /// <summary>
        /// Holds the WHERE fragment from the last CargarDatos call, so postbacks can repeat the
        /// same search; Exportar appends it directly after "WHERE 1=1 ".
        /// </summary>
        private string FiltroSqlWhere
        {
            get
            {
                return ViewState["FiltroEstandarUC_SqlWhere"] as string;
            }
            set
            {
                ViewState["FiltroEstandarUC_SqlWhere"] = value;
            }
        }

        /// <summary>
        /// Holds the command text with its parameters already inlined as literals, built by
        /// ConsultaCommandExportar; only Exportar reads it.
        /// </summary>
        private string FiltroCommandWhere
        {
            get
            {
                return ViewState["FiltroEstandarUC_CommandWhere"] as string;
            }
            set
            {
                ViewState["FiltroEstandarUC_CommandWhere"] = value;
            }
        }

        /// <summary>
        /// The IDbCommand itself is not kept between requests, so its text is stored here and,
        /// together with FiltroCommandParametros, lets FiltroEstandarPrc.CrearCommandParametros
        /// rebuild an equivalent command on each postback.
        /// </summary>
        private string FiltroCommandText
        {
            get
            {
                return ViewState["FiltroEstandarUC_SqlCommandText"] as string;
            }
            set
            {
                ViewState["FiltroEstandarUC_SqlCommandText"] = value;
            }
        }

        /// <summary>
        /// Holds the parameter name/value pairs taken from the last command by
        /// Motor.GeneraParametros.
        /// </summary>
        private Dictionary<string, object> FiltroCommandParametros
        {
            get
            {
                return ViewState["FiltroEstandarUC_SqlCommandParametros"] as Dictionary<string, object>;
            }
            set
            {
                ViewState["FiltroEstandarUC_SqlCommandParametros"] = value;
            }
        }

        /// <summary>
        /// Every load method sets this to true; Exportar refreshes the grid afterwards only when it
        /// is true. A missing ViewState entry reads as false.
        /// </summary>
        private bool EsBusquedaHabilitada
        {
            get
            {
                if (ViewState["FiltroEstandarUC_EsBusquedaHabilitada"] == null)
                    return false;

                return Convert.ToBoolean(ViewState["FiltroEstandarUC_EsBusquedaHabilitada"]);
            }
            set
            {
                ViewState["FiltroEstandarUC_EsBusquedaHabilitada"] = value;
            }
        }

        /// <summary>
        /// When this is non-empty, OnPreRender and ConstruirRejilla take the FROM path. Paging,
        /// sorting, deleting and exporting check EsFiltroSqlFrom instead.
        /// </summary>
        private string FiltroSqlFrom
        {
            get
            {
                return ViewState["FiltroEstandarUC_SqlFrom"] as string;
            }
            set
            {
                ViewState["FiltroEstandarUC_SqlFrom"] = value;
            }
        }

        /// <summary>
        /// Only CargarDatosFrom sets this, and always to true. After a FROM search has run, later
        /// handlers keep taking the FROM path for as long as the ViewState lasts.
        /// </summary>
        private bool EsFiltroSqlFrom
        {
            get
            {
                if (ViewState["FiltroEstandarUC_EsSqlFrom"] == null)
                    return false;

                return Convert.ToBoolean(ViewState["FiltroEstandarUC_EsSqlFrom"]);
            }
            set
            {
                ViewState["FiltroEstandarUC_EsSqlFrom"] = value;
            }
        }

        /// <summary>
        /// Only CargarDatosCommand sets this, to true. The dispatchers test it after the FROM
        /// checks, so the FROM path wins when both flags are set.
        /// </summary>
        private bool EsFiltroSqlCommand
        {
            get
            {
                if (ViewState["FiltroEstandarUC_EsSqlCommand"] == null)
                    return false;

                return Convert.ToBoolean(ViewState["FiltroEstandarUC_EsSqlCommand"]);
            }
            set
            {
                ViewState["FiltroEstandarUC_EsSqlCommand"] = value;
            }
        }
        #endregion

        #region campos del filtro

        /// <summary>
        /// Nombre del campo de la consulta por el que se quiere ordenar.
        /// </summary>
        public string FiltroCampoOrden
        {
            get
            {
                return ViewState["hgFiltroCampoOrden"] as string;
            }
            set
            {
                ViewState["hgFiltroCampoOrden"] = value;
            }
        }

        /// <summary>
        /// Tipo de orden sql que se quiere usar (ASC|DESC). Deja el campo vacío si no se necesita orden.
        /// </summary>
        public string FiltroCampoOrdenDireccion
        {
            get
            {
                return ViewState["hgFiltroCampoOrdenDireccion"] as string;
            }
            // Only the words "ascending" and "descending", compared case-insensitively, are kept;
            // they are stored as "ASC" and "DESC". Any other value is stored as an empty string,
            // including "ASC" itself: "Ascending" becomes "ASC", while "ASC" and "up" both become
            // "". gvFiltro_Sorting relies on this by passing SortDirection names and the words
            // "ascending" or "descending".
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    if (string.Compare(value, "ascending", true) == 0)
                        ViewState["hgFiltroCampoOrdenDireccion"] = "ASC";
                    else
                        if (string.Compare(value, "descending", true) == 0)
                            ViewState["hgFiltroCampoOrdenDireccion"] = "DESC";
                        else
                            ViewState["hgFiltroCampoOrdenDireccion"] = string.Empty;
                }
                else
                    ViewState["hgFiltroCampoOrdenDireccion"] = string.Empty;
            }
        }
        #endregion

        #region campos de columnas

        

        /// <summary>
        /// Worked example: with the nine button columns and 2 reserved fields this gives 9 - 1 + 2
        /// - 1 = 9.
        /// </summary>
        private int FiltroCantidadCamposIniciales
        {
            get
            {
                return FiltroCantidadBotones - 1 + FiltroCamposReservados.Count - 1;
            }
        }

        /// <summary>
        /// Number of leading template columns (indices 0 to 8, matching the Filtro*Index
        /// properties) that come before the data columns. Data column i of the result table is
        /// therefore grid cell i + 9. The template and this value must change together.
        /// </summary>
        private int FiltroCantidadBotones
        {
            get
            {
                return 9;
            }
        }

        /// <summary>
        /// Text of the last executed command. CargarDatosFrom compares it with a newly built
        /// command to decide whether it can reuse gvFiltroCache.
        /// </summary>
        private string gvFiltroCacheComando
        {
            get
            {
                return ViewState["FiltroEstandarUC_CacheComando"] as string;
            }
            set
            {
                ViewState["FiltroEstandarUC_CacheComando"] = value;
            }
        }

        /// <summary>
        /// Result table kept in ViewState so that it travels with the page. Only CargarDatosFrom
        /// writes it.
        /// </summary>
        private DataTable gvFiltroCache
        {
            get
            {
                return ViewState["FiltroEstandarUC_Cache"] as DataTable;
            }
            set
            {
                ViewState["FiltroEstandarUC_Cache"] = value;
            }
        }

        /// <summary>
        /// Maps each result column caption to the header text shown to the user. When ViewState
        /// holds nothing, the getter returns a fresh empty dictionary, so changes to that instance
        /// are lost unless it is assigned back. RowDataBound looks it up by caption, so a caption
        /// that is missing from the map raises KeyNotFoundException.
        /// </summary>
        Dictionary<string, string> FiltroCamposUsuario
        {
            get
            {
                return ViewState["hgFiltroCamposUsuario"] as Dictionary<string, string> ?? new Dictionary<string, string>();
            }
            set
            {
                ViewState["hgFiltroCamposUsuario"] = value;
            }
        }

        /// <summary>
        /// Its Count is the number of leading result columns treated as key columns. These columns
        /// are hidden in the grid, and the button handlers read them in the dictionary's
        /// enumeration order, pairing entry n with cell n + FiltroCantidadBotones.
        /// </summary>
        Dictionary<string, string> FiltroCamposReservados
        {
            get
            {
                return ViewState["hgFiltroCamposReservados"] as Dictionary<string, string> ?? new Dictionary<string, string>();
            }
            set
            {
                ViewState["hgFiltroCamposReservados"] = value;
            }
        }

        /// <summary>
        /// Loads the view name on demand. When ViewState has none, it asks
        /// FiltroEstandarPrc.ObtenerVistaUsuario using the request's IdControl and caches the
        /// answer, so Motor must already exist. It returns "" if the lookup also yields nothing.
        /// </summary>
        string FiltroVista
        {
            get
            {
                string Vista = ViewState["Vista"] as string;

                if (string.IsNullOrWhiteSpace(Vista))
                {
                    using (FiltroEstandarPrc FiltroVista = new FiltroEstandarPrc(Motor))
                    {
                        Vista = FiltroVista.ObtenerVistaUsuario(Request.Params["IdControl"]);
                    }

                    ViewState["Vista"] = Vista;
                }

                return ViewState["Vista"] as string ?? string.Empty;
            }
            set
            {
                ViewState["Vista"] = value;
            }
        }

        /// <summary>
        /// Current grid page. It reads 0 when nothing has been stored, and gvFiltro_Sorting
        /// restores it after reloading.
        /// </summary>
        private int FiltroPaginaActual
        {
            get
            {
                int? Pagina = ViewState["hgFiltroPageIndex"] as int?;

                if (Pagina.HasValue)
                    return Pagina.Value;

                return 0;

            }
            set
            {
                ViewState["hgFiltroPageIndex"] = value;
            }
        }

        /// <summary>
        /// Set to true by every load method. OnPreRender rebuilds the grid on postbacks only after
        /// this has become true. A missing or unparsable value reads as false.
        /// </summary>
        private bool FiltroSeCargaronDatos
        {
            get
            {
                bool Res = false;

                if (ViewState["FiltroEstandarUC_SeCargaronDatos"] != null)
                    bool.TryParse(ViewState["FiltroEstandarUC_SeCargaronDatos"].ToString(), out Res);

                return Res;
            }
            set
            {
                ViewState["FiltroEstandarUC_SeCargaronDatos"] = value;
            }
        }

        /// <summary>
        /// Holds the select-all checkbox state for the host. A missing or unparsable ViewState
        /// value reads as false.
        /// </summary>
        public bool FiltroChkTodosValor
        {
            get
            {
                bool Res = false;

                // Verificamos si el viewstate ya cuenta con una referencia este valor
                if (ViewState["hgFiltroChkTodos"] != null)
                    // Asignamos el valor de respuesta al valor del viewstate
                    bool.TryParse(ViewState["hgFiltroChkTodos"].ToString(), out Res);

                // Retornamos el resultado
                return Res;
            }
            set
            {
                // Establecemos el viewstate del valor seleccionado
                ViewState["hgFiltroChkTodos"] = value;
            }
        }

        #endregion

        #region campos de consulta


        /// <summary>
        /// Nombre del control para acceder al botón eliminar.
        /// </summary>
        public string FiltroBotonEliminarID
        {
            get
            {
                // Fixed control IDs that match the handler names below, such as
                // hgFiltroBtnEliminar_Click. They must agree with the IDs in the markup template.
                return "hgFiltroBtnEliminar";
            }
        }

        /// <summary>
        /// Nombre del control para acceder al botón consultar.
        /// </summary>
        public string FiltroBotonConsultarID
        {
            get
            {
                return "hgFiltroBtnConsultar";
            }
        }

        public string FiltroBotonConsultarPersonalizado
        {
            get
            {
                return "hgFiltroBtnConsultarPersonalizado";
            }
        }

        /// <summary>
        /// Nombre del control para acceder al gridview.
        /// </summary>
        public object FiltroRegilla
        {
            get
            {
                // Exposes the grid typed as object, so callers have to cast it to GridView.
                return gvFiltro;
            }
        }

        /// <summary>
        /// Nombre del control para acceder al botón opcional.
        /// </summary>
        public string FiltroBotonOpcionalID
        {
            get
            {
                return "hgFiltroBtnOpcional";
            }
        }
        /// <summary>
        /// Nombre del control para acceder al botón opcional 2.
        /// </summary>
        public string FiltroBotonOpcional2ID
        {
            get
            {
                return "hgFiltroBtnOpcional2";
            }
        }

        /// <summary>
        /// Nombre del control para acceder al botón opcional 3.
        /// </summary>
        public string FiltroBotonOpcional3ID
        {
            get
            {
                return "hgFiltroBtnOpcional3";
            }
        }

        /// <summary>
        /// Nombre del control para acceder al botón opcional 4.
        /// </summary>
        public string FiltroBotonOpcional4ID
        {
            get
            {
                return "hgFiltroBtnOpcional4";
            }
        }

        /// <summary>
        /// Nombre del control para acceder al botón opcional 5.
        /// </summary>
        public string FiltroBotonOpcional5ID
        {
            get
            {
                return "hgFiltroBtnOpcional5";
            }
        }

        /// <summary>
        /// Nombre del control para acceder al checkbox chk
        /// </summary>
        public string FiltroChk
        {
            get
            {
                return "hgFiltroChk";
            }
        }

        /// <summary>
        /// Nombre del control para acceder al checkbox chkTodos.
        /// </summary>
        public string FiltroChkTodos
        {
            get
            {
                return "hgFiltroChkTodos";
            }
        }
        /// <summary>
        /// Indice del control correspondiente al botón Consultar, en el HeaderTemplate
        /// </summary>
        public int FiltroBtnConsultarIndex
        {
            get
            {
                // The indices 0 to 8 returned by these properties cover the nine columns counted
                // by FiltroCantidadBotones.
                return 0;
            }
        }

        /// <summary>
        /// Indice del control correspondiente al botón Eliminar, en el HeaderTemplate
        /// </summary>
        public int FiltroBtnEliminarIndex
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Indice del control correspondiente al botón Consultar Personalizado, en el HeaderTemplate
        /// </summary>
        public int FiltroBtnConsultarPersonalizadoIndex
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Indice del control correspondiente al botón Opcional, en el HeaderTemplate
        /// </summary>
        public int FiltroBtnOpcionalIndex
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// Indice del control correspondiente al botón Opcional 2, en el HeaderTemplate
        /// </summary>
        public int FiltroBtnOpcional2Index
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Indice del control correspondiente al botón Opcional 3, en el HeaderTemplate
        /// </summary>
        public int FiltroBtnOpcional3Index
        {
            get
            {
                return 5;
            }
        }

        /// <summary>
        /// Indice del control correspondiente al botón Opcional 4, en el HeaderTemplate
        /// </summary>
        public int FiltroBtnOpcional4Index
        {
            get
            {
                return 6;
            }
        }

        /// <summary>
        /// Indice del control correspondiente al botón Opcional 5, en el HeaderTemplate
        /// </summary>
        public int FiltroBtnOpcional5Index
        {
            get
            {
                return 7;
            }
        }

        /// <summary>
        /// Índice del control correspondiente al checkbox chkGenerico, en el HeaderTemplate
        /// </summary>
        public int FiltroChkIndex
        {
            get
            {
                return 8;
            }
        }
        #endregion

        #region campos add hoc

        /// <summary>
        /// Variable que sirve para guardar de manera manual la vista que se va a consultar para el filtro.
        /// </summary>
        private string sVista = string.Empty;
        /// <summary>
        /// Propiedad que sirve para guardar y obtener la vista que se esta genarando para el filtro.
        /// </summary>
        public string FiltroVistaManual
        {
            get
            {
                // Backed by a plain field, not ViewState, so it goes back to empty on every
                // request. The host must set it on each request before a load method or Exportar
                // runs.
                return sVista;
            }
            set
            {
                sVista = value;
            }
        }

        /// <summary>
        /// Variable que sirve para guardar de manera manual el filtro que se va a utilizar para el filtro.
        /// </summary>
        private string sFiltro = string.Empty;
        /// <summary>
        /// Propiedad que sirve para guardar y obtener el filtro que se esta genarando para el filtro.
        /// </summary>
        public string FiltroManual
        {
            get
            {
                // Also request-scoped. It is passed as the manual filter to each of the three
                // FiltroEstandarPrc load methods.
                return sFiltro;
            }
            set
            {
                sFiltro = value;
            }
        }

        /// <summary>
        /// Variable que sirve para determinar si le PINTA al perfil el boton eliminar o no.
        /// </summary>
        private bool bValidaEliminar = true;

        /// <summary>
        /// Propiedad que sirve para determinar si le PINTA al perfil el boton eliminar o no.
        /// </summary>
        public bool ValidarEliminar
        {
            get
            {
                // Only controls whether a success message is shown after a deletion; the deletion
                // itself happens either way.
                return bValidaEliminar;
            }
            set
            {
                bValidaEliminar = value;
            }
        }

        /// <summary>
        /// Propiedad que sirve para obtener y guardar el idControl para manejarlo de manera manual.
        /// </summary>
        public string IdControlManual
        {
            get
            {
                // When this is non-null, CargarDatosFrom uses its upper-case form in place of the
                // request's IdControl. CargarDatosFrom overwrites it with its own argument, even
                // when that argument is null.
                return ViewState["FiltroEstandarUC_Control"] as string;
            }
            set
            {
                ViewState["FiltroEstandarUC_Control"] = value;
            }
        }


        /// <summary>
        /// Obtiene, o establece si debe manejarse automáticamente el formato "fecha-hora corta", en lugar de "fecha corta".
        /// </summary>
        public bool ManejarFormatoFechaHora
        {
            get
            {
                // When true, dates are shown as short date plus short time; otherwise only the
                // short date is shown. A missing value reads as false.
                if (ViewState["hgManejarFormatoFechaHora"] == null)
                    return false;

                return Convert.ToBoolean(ViewState["hgManejarFormatoFechaHora"]);
            }
            set
            {
                ViewState["hgManejarFormatoFechaHora"] = value;
            }
        }
        #endregion

        #region delegados y eventos

        /// <summary>
        /// Raised after the control has finished its own header and cell formatting, so subscribers
        /// see the final cells.
        /// </summary>
        public event Action<object, GridViewRowEventArgs> Filtro_RowDataBound;
        /// <summary>
        /// The button events pass the GridViewRow found through the button's CommandArgument, so
        /// subscribers do not need to look the row up themselves.
        /// </summary>
        public event Action<object, EventArgs, GridViewRow> Filtro_BtnOpcional_Click;
        public event Action<object, EventArgs, GridViewRow> Filtro_BtnOpcional2_Click;
        public event Action<object, EventArgs, GridViewRow> Filtro_BtnOpcional3_Click;
        public event Action<object, EventArgs, GridViewRow> Filtro_BtnOpcional4_Click;
        public event Action<object, EventArgs, GridViewRow> Filtro_BtnOpcional5_Click;
        public event Action<object, EventArgs, GridViewRow> Filtro_BtnConsultarPersonalizado_Click;
        public event Action<object, EventArgs> Filtro_Chk_CheckedChanged;
        #endregion

        #region eventos filtro

        protected void Page_Load(object sender, EventArgs e)
        {
            // Label text persists in ViewState, so it is cleared on each request to stop a message
            // from a previous postback showing again.
            lblMensajes.Text = string.Empty;
        }

        /// <summary>
        /// Rebuilds the grid late in the page lifecycle, after all event handlers have run, so the
        /// grid reflects any change those handlers made. This only happens on postbacks after a
        /// first load, when __EVENTTARGET is present and not empty, and when it does not contain
        /// the sort icon ID.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            if (Page.IsPostBack && FiltroSeCargaronDatos)
            {
                // Validamos que el evento lanzado no se haya lanzado desde un botón especial (que no es un hgFiltroBtnOpcional), para que redibuje la rejilla
                if (Request.Form["__EVENTTARGET"] != null && !Request.Form["__EVENTTARGET"].ToString().Contains("HG_FiltroEstandar_Btn_Ordenar") &&
                    !Request.Form["__EVENTTARGET"].ToString().Equals(string.Empty))
                {
                    // Tests the stored FROM text here, rather than the EsFiltroSqlFrom flag, to
                    // choose the FROM path.
                    if (!string.IsNullOrWhiteSpace(FiltroSqlFrom))
                        CargarDatosFrom(FiltroSqlFrom, IdControlManual);
                    else
                        if (EsFiltroSqlCommand)
                        {
                            using (FiltroEstandarPrc FNV = new FiltroEstandarPrc(Motor))
                            {
                                // Rebuilds the command from its saved text and parameters, because
                                // IDbCommand is not kept in ViewState.
                                CargarDatosCommand(FNV.CrearCommandParametros(FiltroCommandParametros, FiltroCommandText));
                            }
                        }
                        else
                            CargarDatos(FiltroSqlWhere);
                }
            }
            // The base call comes after rebinding, so the rebuilt rows go through the normal
            // pre-render.
            base.OnPreRender(e);
        }
        #endregion

        #region cargar datois
        /// <summary>
        /// Inicializa la rejilla desde otro control, cuando opera en un tab del editor.
        /// </summary>
        public void ConstruirRejilla()
        {
            // Uses the same path selection as OnPreRender but without its postback checks, so a
            // host can draw the grid when the control is shown inside an editor tab.
            if (!string.IsNullOrWhiteSpace(FiltroSqlFrom))
                CargarDatosFrom(FiltroSqlFrom, IdControlManual);
            else
                if (EsFiltroSqlCommand)
                {
                    using (FiltroEstandarPrc FNV = new FiltroEstandarPrc(Motor))
                    {
                        CargarDatosCommand(FNV.CrearCommandParametros(FiltroCommandParametros, FiltroCommandText));
                    }
                }
                else
                    CargarDatos(FiltroSqlWhere);
        }

        /// <summary>
        /// This method is used for populate the GridView according to the sqlWhere parameter
        /// </summary>
        /// <param name="sqlWhere">SqlWhere condition to filter data</param>
        public void CargarDatos(string sqlWhere)
        {
            // Marks the search as enabled and the data as loaded, and hides the row-limit panel.
            // The panel is shown again further down only when the new result is large.
            EsBusquedaHabilitada = true;

            pnlMensajeFiltro.Visible = false;
            panelExpandible.Visible = true;

            FiltroSeCargaronDatos = true;

            FiltroSqlWhere = sqlWhere;

            string Orden = string.Empty;

            // Builds the ORDER BY text. For example, field "FECHA" with direction "DESC" gives
            // "FECHA DESC", and an empty direction gives "FECHA". An empty field gives "" even
            // when a direction is set.
            if (!string.IsNullOrWhiteSpace(FiltroCampoOrden))
            {
                Orden = FiltroCampoOrden;
                if (!string.IsNullOrWhiteSpace(FiltroCampoOrdenDireccion))
                    Orden = Orden + " " + FiltroCampoOrdenDireccion;
            }


            using (FiltroEstandarPrc Nv = new FiltroEstandarPrc(Motor))
            {
                // The command is built from the request's IdControl, the WHERE fragment, the
                // order, and the manual filter and view. The output parameters return the caption
                // maps and the view name for this control.
                IDbCommand dcWhere = Nv.CargarFiltro(Request.Params["IdControl"], sqlWhere, Orden, out Dictionary<string, string> dCamposUsuario, out Dictionary<string, string> dCamposReservados, out string Vista, FiltroManual, FiltroVistaManual);

                DataTable dtResultados = null;

                // These maps must be stored before DataBind, because binding fires
                // gvFiltro_RowDataBound, which reads them to rename headers and hide key columns.
                FiltroCamposUsuario = dCamposUsuario;
                FiltroCamposReservados = dCamposReservados;
                FiltroVista = Vista;
                gvFiltroCacheComando = dcWhere.CommandText;
                dtResultados = Motor.CargarDatosFiltro(dcWhere);
                gvFiltro.DataSource = dtResultados;
                gvFiltro.DataBind();

                // At 200 rows or more the notice panel is shown; with 199 rows it stays hidden.
                if (dtResultados != null && dtResultados.Rows.Count >= 200)
                    pnlMensajeFiltro.Visible = true;
            }
        }

        /// <summary>
        /// Permite realizar la búsqueda a partir de la cláusula SQL-FROM construida de manera manual.
        /// </summary>
        public void CargarDatosFrom(string sqlFrom, string sIdControl = null)
        {
            EsBusquedaHabilitada = true;

            panelExpandible.Visible = true;

            FiltroSeCargaronDatos = true;

            FiltroSqlFrom = sqlFrom;

            // Overwrites any earlier manual ID; a null argument makes the query fall back to
            // Request.Params["IdControl"].
            IdControlManual = sIdControl;
            EsFiltroSqlFrom = true;

            string Orden = string.Empty;

            if (!string.IsNullOrWhiteSpace(FiltroCampoOrden))
            {
                Orden = FiltroCampoOrden;
                if (!string.IsNullOrWhiteSpace(FiltroCampoOrdenDireccion))
                    Orden = Orden + " " + FiltroCampoOrdenDireccion;
            }

            using (FiltroEstandarPrc Nv = new FiltroEstandarPrc(Motor))
            {
                IDbCommand dcWhere = Nv.CargarFiltroFrom(IdControlManual == null ? Request.Params["IdControl"] : IdControlManual.ToUpper(), sqlFrom, Orden, out Dictionary<string, string> dCamposUsuario, out Dictionary<string, string> dCamposReservados, out string Vista, FiltroManual, FiltroVistaManual);

                DataTable dtResultados = null;

                // Reuses the cached table when the new command text equals the last one (ignoring
                // case) and the cache has at least one row. In that case the caption maps and view
                // name are not refreshed and keep the values from the run that filled the cache.
                // An empty cached table always leads to a new query.
                if (string.Compare(dcWhere.CommandText, gvFiltroCacheComando, true) == 0 && gvFiltroCache != null && gvFiltroCache.Rows.Count > 0)
                {
                    dtResultados = gvFiltroCache;
                }
                else
                {
                    FiltroCamposUsuario = dCamposUsuario;
                    FiltroCamposReservados = dCamposReservados;
                    FiltroVista = Vista;
                    gvFiltroCacheComando = dcWhere.CommandText;
                    dtResultados = Motor.CargarDatosFiltro(dcWhere);
                    gvFiltroCache = dtResultados;
                }

                gvFiltro.DataSource = dtResultados;
                gvFiltro.DataBind();

                // This method does not hide the panel at the start, so both branches set its
                // visibility here.
                if (dtResultados != null && dtResultados.Rows.Count >= 200)
                    pnlMensajeFiltro.Visible = true;
                else
                    pnlMensajeFiltro.Visible = false;
            }
        }

        public void CargarDatosCommand(IDbCommand dcWhere)
        {
            EsBusquedaHabilitada = true;

            pnlMensajeFiltro.Visible = false;
            panelExpandible.Visible = true;

            FiltroSeCargaronDatos = true;

            // Set before the branch below, so that branch always runs when called through this
            // method.
            EsFiltroSqlCommand = true;

            // Stored before ConsultaCommandExportar runs, because that method starts from
            // FiltroCommandText.
            FiltroCommandText = dcWhere.CommandText;

            string Orden = string.Empty;
            if (!string.IsNullOrWhiteSpace(FiltroCampoOrden))
            {
                Orden = FiltroCampoOrden;
                if (!string.IsNullOrWhiteSpace(FiltroCampoOrdenDireccion))
                    Orden = Orden + " " + FiltroCampoOrdenDireccion;
            }

            if (EsFiltroSqlCommand)
            {
                // Turns the command's parameters into a dictionary that can be kept between
                // requests. The inlined query built from it is what Exportar uses in place of the
                // parameterized text.
                FiltroCommandParametros = Motor.GeneraParametros(dcWhere);
                FiltroCommandWhere = ConsultaCommandExportar(FiltroCommandParametros);
            }

            using (FiltroEstandarPrc Nv = new FiltroEstandarPrc(Motor))
            {
                // CargarFiltroCommand returns a new command based on dcWhere. The text of that new
                // command is what gets cached and run, not the text of dcWhere.
                IDbCommand dcNuevoWhere = Nv.CargarFiltroCommand(Request.Params["IdControl"], dcWhere, Orden, out Dictionary<string, string> dCamposUsuario, out Dictionary<string, string> dCamposReservados, out string Vista, FiltroManual, FiltroVistaManual);

                DataTable dtResultados = null;



                FiltroCamposUsuario = dCamposUsuario;
                FiltroCamposReservados = dCamposReservados;
                FiltroVista = Vista;
                gvFiltroCacheComando = dcNuevoWhere.CommandText;
                dtResultados = Motor.CargarDatosFiltro(dcNuevoWhere);
                gvFiltro.DataSource = dtResultados;
                gvFiltro.DataBind();

                if (dtResultados != null && dtResultados.Rows.Count >= 200)
                    pnlMensajeFiltro.Visible = true;
            }
        }

        public string ConsultaCommandExportar(Dictionary<string, object> FiltroCommandParametros)
        {
            string Consulta = string.Empty;

            // Copiamos el valor a la consulta a exportar
            Consulta = FiltroCommandText;

            foreach (KeyValuePair<string, object> o in FiltroCommandParametros)
            {
                switch (Motor.Certificado.ProveedorBD)
                {
                    case EnumProveedorBD.OracleClient:
                        Consulta = Consulta.Replace(":" + o.Key.ToString(), "'" + o.Value.ToString().Replace("'", "''") + "'");
                        break;
                    case EnumProveedorBD.SqlClient:
                        Consulta = Consulta.Replace("@" + o.Key.ToString(), "'" + o.Value.ToString().Replace("'", "''") + "'");
                        break;
                }
            }

            return Consulta;
        }
        #endregion

        #region eventos grid
        protected void gvFiltro_PageIndexChanged(object sender, EventArgs e)
        {
        }

        protected void gvFiltro_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Saves the new page index in ViewState and on the grid, then reloads through the
            // active path chosen by the mode flags.
            FiltroPaginaActual = gvFiltro.PageIndex = e.NewPageIndex;
            if (EsFiltroSqlFrom)
                CargarDatosFrom(FiltroSqlFrom, IdControlManual);
            else
                if (EsFiltroSqlCommand)
                {
                    using (FiltroEstandarPrc FNV = new FiltroEstandarPrc(Motor))
                    {
                        CargarDatosCommand(FNV.CrearCommandParametros(FiltroCommandParametros, FiltroCommandText));
                    }
                }
                else
                    CargarDatos(FiltroSqlWhere);
        }

        protected void gvFiltro_Sorting(object sender, GridViewSortEventArgs e)
        {
            // Clicking the same field again flips the direction: a stored "ASC" passes
            // "descending", which is stored as "DESC", and "DESC" turns back into "ASC". If that
            // field has no direction yet, or a new field is clicked, the grid's SortDirection name
            // ("Ascending" or "Descending") is used and normalized by the setter.
            if (string.Compare(FiltroCampoOrden, e.SortExpression, true) == 0)
            {
                if (string.IsNullOrWhiteSpace(FiltroCampoOrdenDireccion))
                    FiltroCampoOrdenDireccion = e.SortDirection.ToString();
                else
                    FiltroCampoOrdenDireccion = FiltroCampoOrdenDireccion.Equals("ASC") ? "descending" : "ascending";
            }
            else
            {
                FiltroCampoOrdenDireccion = e.SortDirection.ToString();
                FiltroCampoOrden = e.SortExpression;
            }

            if (EsFiltroSqlFrom)
                CargarDatosFrom(FiltroSqlFrom, IdControlManual);
            else
                if (EsFiltroSqlCommand)
            {
                using (FiltroEstandarPrc FNV = new FiltroEstandarPrc(Motor))
                {
                    CargarDatosCommand(FNV.CrearCommandParametros(FiltroCommandParametros, FiltroCommandText));
                }
            }
            else
                    CargarDatos(FiltroSqlWhere);
            // Runs after the reload, so HeaderRow and DataSource belong to the freshly bound grid.
            // ObtenerPosicionCampo returns 0 when the field is not found, which points at the
            // first button column.
            gvFiltro.HeaderRow.Cells[ObtenerPosicionCampo(e.SortExpression)].CssClass = "hg-filtro-orden-desc";

            string NombreCampo = ((LinkButton)gvFiltro.HeaderRow.Cells[ObtenerPosicionCampo(e.SortExpression)].Controls[0]).Text;
            TableCell Celda = gvFiltro.HeaderRow.Cells[ObtenerPosicionCampo(e.SortExpression)];

            // Replaces the icon that RowDataBound added as the cell's second control with one that
            // shows the direction. If the direction is empty, the new literal has no text.
            if (Celda.Controls.Count > 1)
            {
                Literal c2 = new Literal();
                c2.ID = "HG_FiltroEstandar_Btn_Ordenar";
                if (FiltroCampoOrdenDireccion.Equals("ASC"))
                    c2.Text = "<i class=\"fas fa-sort-down\"></i>";
                else
                    if (FiltroCampoOrdenDireccion.Equals("DESC"))
                    c2.Text = "<i class=\"fas fa-sort-up\"></i>";

                Celda.Controls.Remove(Celda.Controls[1]);
                Celda.Controls.Add(c2);
            }

            // Sets the grid back to the page saved in FiltroPaginaActual.
            gvFiltro.PageIndex = FiltroPaginaActual;
        }

        /// <summary>
        /// Compares captions of the bound DataTable without regard to case and converts the column
        /// index into a grid cell index; for example, column 3 maps to cell 12. It returns 0 when
        /// DataSource is not a DataTable, which is the case until a load method has run in the
        /// current request, or when no caption matches.
        /// </summary>
        public int ObtenerPosicionCampo(string Campo)
        {
            int Res = 0;
            DataTable dtRes = gvFiltro.DataSource as DataTable;

            if (dtRes != null)
            {
                for (int i = 0; i < dtRes.Columns.Count; i++)
                {
                    if (string.Compare(dtRes.Columns[i].Caption, Campo, true) == 0)
                    {
                        Res = i + FiltroCantidadBotones;
                        break;
                    }
                }
            }
            return Res;
        }

        /// <summary>
        /// Scans the header cells after the button block and compares the first control's link text
        /// with the display name stored for the reserved field. It assumes that control is a
        /// LinkButton. It returns 0 when there is no header row or no match, and a key that is
        /// missing from FiltroCamposReservados throws.
        /// </summary>
        public int ObtenerPosicionCamposReservados(string Campo)
        {
            int Res = 0;
            GridViewRow grRes = gvFiltro.HeaderRow;

            if (grRes != null)
            {
                for (int i = FiltroCantidadBotones; i < grRes.Cells.Count; i++)
                {
                    LinkButton lnk = grRes.Cells[i].Controls[0] as LinkButton;
                    if (string.Compare(lnk.Text, FiltroCamposReservados[Campo], true) == 0)
                    {
                        Res = i;
                        break;
                    }
                }
            }
            return Res;
        }

        protected void gvFiltro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // All formatting, and the host's Filtro_RowDataBound event, happen only when the grid
            // was bound to a DataTable in this request and the caption map is not empty.
            DataTable dtRes = gvFiltro.DataSource as DataTable;

            if (dtRes != null && FiltroCamposUsuario.Count > 0)
            {

                if (e.Row.RowType == DataControlRowType.Header)
                {
                    // Makes the header row render inside a thead section.
                    e.Row.TableSection = TableRowSection.TableHeader;

                    // User columns start after the reserved key columns, which are expected to be
                    // the first FiltroCamposReservados.Count columns of the result.
                    for (int i = FiltroCamposReservados.Count; i < dtRes.Columns.Count; i++)
                    {
                        // An empty display name leaves the default header in place and adds no
                        // sort icon.
                        if (!string.IsNullOrWhiteSpace(FiltroCamposUsuario[dtRes.Columns[i].Caption]))
                        {
                            // Seteamos el link del encabezado con el nombre del campo a visualizar
                            LinkButton lnk = (LinkButton)e.Row.Cells[i + FiltroCantidadBotones].Controls[0];
                            lnk.Text = FiltroCamposUsuario[dtRes.Columns[i].Caption];

                            // Instancio el icono de ordenación
                            Literal c2 = new Literal();
                            c2.ID = "HG_FiltroEstandar_Btn_Ordenar";
                            c2.Text = "<i class=\"fas fa-sort\"></i>";

                            // Verifico si el campo del filtro corresponde al campo de ordenación
                            // y los campos de ordenación están diligenciados
                            if (string.Compare(FiltroCampoOrden, dtRes.Columns[i].Caption, true) == 0
                                && !string.IsNullOrWhiteSpace(FiltroCampoOrden)
                                && !string.IsNullOrWhiteSpace(FiltroCampoOrdenDireccion))
                            {
                                // Aplico el cambio de estilo en la celda
                                e.Row.Cells[i + FiltroCantidadBotones].CssClass = "hg-filtro-orden-desc";

                                string NombreCampo = ((LinkButton)e.Row.Cells[i + FiltroCantidadBotones].Controls[0]).Text;
                                TableCell Celda = e.Row.Cells[i + FiltroCantidadBotones];

                                // Verifico el tipo de orden ascendente o descendente
                                if (FiltroCampoOrdenDireccion.Equals("ASC"))
                                    c2.Text = "<i class=\"fas fa-sort-down\"></i>";
                                else
                                    if (FiltroCampoOrdenDireccion.Equals("DESC"))
                                    c2.Text = "<i class=\"fas fa-sort-up\"></i>";
                            }

                            // Added after the header link, so it becomes the second control that
                            // gvFiltro_Sorting replaces.
                            e.Row.Cells[i + FiltroCantidadBotones].Controls.Add(c2);
                        }
                    }
                }

                // Eliminamos las columna de PK en en header
                for (int i = 0; i < FiltroCamposReservados.Count; i++)
                {
                    // This loop runs for every row type. It looks up each key column by its
                    // caption with "HGF_" removed; the value found names a column of the result
                    // table.
                    string Campo = FiltroCamposReservados[dtRes.Columns[i].Caption.Replace("HGF_", string.Empty)];

                    if (!string.IsNullOrWhiteSpace(Campo))
                    {
                        // The cell is hidden rather than removed, so the button handlers that read
                        // cells at Index + FiltroCantidadBotones still find its text.
                        e.Row.Cells[i + FiltroCantidadBotones].Visible = false;

                        if (e.Row.RowType == DataControlRowType.DataRow)
                        {
                            // DataItemIndex is the row's position in the whole data source, so the
                            // right table row is read even on later pages.
                            if (gvFiltro.DataSource is DataTable && (gvFiltro.DataSource as DataTable).Columns[Campo].DataType == typeof(DateTime))
                            {
                                object Fecha = (gvFiltro.DataSource as DataTable).Rows[e.Row.DataItemIndex][Campo];
                                if (Fecha != null && Fecha != DBNull.Value && !string.IsNullOrWhiteSpace(Fecha.ToString()))
                                {
                                    // For example, a value on the 5th of March at 14:30 shows as
                                    // the short date plus " " and the short time when
                                    // ManejarFormatoFechaHora is true, and as the short date alone
                                    // otherwise, in the current culture's formats.
                                    if (ManejarFormatoFechaHora)
                                        e.Row.Cells[i + FiltroCantidadBotones].Text = (Fecha as DateTime?).Value.ToShortDateString() +
                                                                                        " " + (Fecha as DateTime?).Value.ToShortTimeString();
                                    else
                                        e.Row.Cells[i + FiltroCantidadBotones].Text = (Fecha as DateTime?).Value.ToShortDateString();
                                }
                            }
                        }
                    }
                }

                // Formateo de fechas
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    // Same date formatting for the visible user columns, read by column position
                    // instead of by name.
                    for (int i = FiltroCamposReservados.Count; i < dtRes.Columns.Count; i++)
                    {
                        if (gvFiltro.DataSource is DataTable && (gvFiltro.DataSource as DataTable).Columns[i].DataType == typeof(DateTime))
                        {
                            object Fecha = (gvFiltro.DataSource as DataTable).Rows[e.Row.DataItemIndex][i];
                            if (Fecha != null && Fecha != DBNull.Value && !string.IsNullOrWhiteSpace(Fecha.ToString()))
                            {
                                if (ManejarFormatoFechaHora)
                                    e.Row.Cells[i + FiltroCantidadBotones].Text = (Fecha as DateTime?).Value.ToShortDateString() +
                                                                                    " " + (Fecha as DateTime?).Value.ToShortTimeString();
                                else
                                    e.Row.Cells[i + FiltroCantidadBotones].Text = (Fecha as DateTime?).Value.ToShortDateString();
                            }
                        }
                    }
                }

                // formatar link acceso
                if (e.Row.RowType == DataControlRowType.DataRow)
                    for (int k = FiltroCamposReservados.Count; k < dtRes.Columns.Count; k++)
                        if (((DataControlFieldCell)e.Row.Cells[k + FiltroCantidadBotones]).ContainingField.HeaderText.Equals("LINKACCESO") &&
                           !string.IsNullOrEmpty(e.Row.Cells[k + FiltroCantidadBotones].Text) && !e.Row.Cells[k + FiltroCantidadBotones].Text.Equals("&nbsp;"))
                        {
                            // Turns a non-empty cell under a field whose HeaderText is
                            // "LINKACCESO" into a hyperlink that opens in a new window. The cell
                            // text serves as both the link text and the URL, and "&nbsp;" marks an
                            // empty GridView cell. Once the cell holds a child control, the cell
                            // renders that control instead of its Text.
                            HyperLink hlk = new HyperLink();
                            hlk.ID = "LinkAcceso";
                            string valor = e.Row.Cells[k + FiltroCantidadBotones].Text.ToString();
                            hlk.Text = valor;
                            hlk.NavigateUrl = e.Row.Cells[k + FiltroCantidadBotones].Text.ToString();
                            hlk.Target = "_blank";
                            e.Row.Cells[k + FiltroCantidadBotones].Controls.Add(hlk);
                        }


                // Not raised when the guard at the top of this handler fails.
                Filtro_RowDataBound?.Invoke(sender, e);
            }
        }
        #endregion

        #region eventos botones

        /// <summary>
        /// CommandArgument must hold the row's index within gvFiltro.Rows on the current page.
        /// </summary>
        public void hgFiltroBtnConsultar_Click(object sender, EventArgs e)
        {
            Button c = sender as Button;

            GridViewRow row = gvFiltro.Rows[int.Parse(c.CommandArgument)];

            string sArgs = string.Empty;

            int Index = 0;

            // Builds "name=value&" pairs from the key cells. For example, a reserved value
            // "HGF_ID" and a cell holding "15" give "ID=15&". A cell showing "&nbsp;" gives an
            // empty value, and other values are URL-encoded.
            foreach (string Key in FiltroCamposReservados.Keys)
            {
                sArgs += FiltroCamposReservados[Key].Replace("HGF_", string.Empty) + "=" + (!row.Cells[Index + FiltroCantidadBotones].Text.Equals("&nbsp;") ? HttpUtility.UrlEncode(row.Cells[Index + FiltroCantidadBotones].Text) : string.Empty) + "&";

                Index++;
            }

            // Drops the trailing "&". With no reserved fields sArgs stays empty and no key pairs
            // are added to the URL.
            if (sArgs.Length > 1)
                sArgs = sArgs.Substring(0, sArgs.Length - 1);

            string sCaso = "";
            if (!string.IsNullOrWhiteSpace(Request["Caso"]))
                sCaso = !string.IsNullOrWhiteSpace(Request["Caso"]) ? "&Caso=" + Request["Caso"] : "";

            // Sends the browser to Default.aspx in mode U with the current menu, control and key
            // values. IDMM falls back to IdMenu, and Caso is included only when it was present.
            // Response.Redirect with just a URL ends the current request.
            Response.Redirect("Default.aspx?IdMenu=" + Request["IdMenu"] + "&IdControl=" + Request["IdControl"] + "&IDMM=" + (Request["IDMM"] != null ? Request["IDMM"] : Request["IdMenu"]) + (!string.IsNullOrWhiteSpace(sCaso) ? sCaso : string.Empty) + "&Modo=U" + (!string.IsNullOrWhiteSpace(sArgs) ? "&" + sArgs : string.Empty) + "&HGA=C");
        }

        public void hgFiltroBtnEliminar_Click(object sender, EventArgs e)
        {
            Button c = sender as Button;

            GridViewRow row = gvFiltro.Rows[int.Parse(c.CommandArgument)];

            Dictionary<string, string> FiltroFila = new Dictionary<string, string>();

            int Index = 0;

            // Collects the key values as raw cell text, not URL-encoded, and keyed by the reserved
            // dictionary's keys.
            foreach (string Campo in FiltroCamposReservados.Keys)
            {
                string CampoUsuario = FiltroCamposReservados[Campo].Replace("HGF_", string.Empty);
                string Valor = row.Cells[Index + FiltroCantidadBotones].Text;                
                FiltroFila.Add(Campo, Valor);
                Index++;
            }

            // The deletion runs only when the parent implements IUserControlFiltro; otherwise
            // nothing is deleted, but the grid is still reloaded below.
            if (this.Parent is IUserControlFiltro padre)
            {
                try
                {
                    padre.Eliminar(FiltroFila);

                    if (ValidarEliminar)
                        MostrarMensajeExito("El registro se eliminó correctamente.");
                }
                catch (Exception ex)
                {
                    // The error is reported only when the request carries an IdControl. For
                    // example, "NEG/SUB" gives business "NEG" and subsystem "SUB", while "NEG"
                    // alone leaves the subsystem empty. Without an IdControl the exception
                    // produces no message.
                    string Vista = Request.Params["IdControl"];                    

                    if (!string.IsNullOrWhiteSpace(Vista))
                    {
                        string IdNegocio = string.Empty;
                        string IdSubsistema = string.Empty;

                        IdNegocio = Vista.Split('/')[0];
                        if (Vista.Split('/').Length > 1)
                            IdSubsistema = Vista.Split('/')[1];

                        MostrarMensajeError(UtilHGPrc.EventoCatch(Motor, ex, IdNegocio, IdSubsistema));
                    }
                }
            }

            // Reloads after every deletion attempt, whether it succeeded or failed, so the grid
            // shows the current rows.
            if (EsFiltroSqlFrom)
                CargarDatosFrom(FiltroSqlFrom, IdControlManual);
            else
                if (EsFiltroSqlCommand)
            {
                using (FiltroEstandarPrc FNV = new FiltroEstandarPrc(Motor))
                {
                    CargarDatosCommand(FNV.CrearCommandParametros(FiltroCommandParametros, FiltroCommandText));
                }
            }
            else
                CargarDatos(FiltroSqlWhere);
        }

        public void hgFiltroBtnOpcional_Click(object sender, EventArgs e)
        {
            // The row's index in the current page comes from CommandArgument. These handlers
            // expect a LinkButton as sender, while Consultar and Eliminar expect a Button.
            LinkButton c = sender as LinkButton;

            GridViewRow row = gvFiltro.Rows[int.Parse(c.CommandArgument)];

            // Nothing happens unless the host has subscribed to this event.
            Filtro_BtnOpcional_Click?.Invoke(sender, e, row);

        }

        /// <summary>
        /// Ejecuta el evento del botón opcional 2 del HeaderControl de la rejilla.
        /// </summary>
        /// <param name="sender">Control de botón que desencadena el evento.</param>
        /// <param name="e">Collección de parámetros del control que dispara el evento.</param>
        public void hgFiltroBtnOpcional2_Click(object sender, EventArgs e)
        {
            LinkButton c = sender as LinkButton;
            GridViewRow row = gvFiltro.Rows[int.Parse(c.CommandArgument)];

            Filtro_BtnOpcional2_Click?.Invoke(sender, e, row);
        }

        /// <summary>
        /// Ejecuta el evento del botón opcional 3 del HeaderControl de la rejilla.
        /// </summary>
        /// <param name="sender">Control de botón que desencadena el evento.</param>
        /// <param name="e">Collección de parámetros del control que dispara el evento.</param>
        public void hgFiltroBtnOpcional3_Click(object sender, EventArgs e)
        {
            LinkButton c = sender as LinkButton;
            GridViewRow row = gvFiltro.Rows[int.Parse(c.CommandArgument)];

            Filtro_BtnOpcional3_Click?.Invoke(sender, e, row);
        }

        /// <summary>
        /// Ejecuta el evento del botón opcional 4 del HeaderControl de la rejilla.
        /// </summary>
        /// <param name="sender">Control de botón que desencadena el evento.</param>
        /// <param name="e">Collección de parámetros del control que dispara el evento.</param>
        public void hgFiltroBtnOpcional4_Click(object sender, EventArgs e)
        {
            LinkButton c = sender as LinkButton;
            GridViewRow row = gvFiltro.Rows[int.Parse(c.CommandArgument)];

            Filtro_BtnOpcional4_Click?.Invoke(sender, e, row);
        }

        /// <summary>
        /// Ejecuta el evento del botón opcional 5 del HeaderControl de la rejilla.
        /// </summary>
        /// <param name="sender">Control de botón que desencadena el evento.</param>
        /// <param name="e">Collección de parámetros del control que dispara el evento.</param>
        public void hgFiltroBtnOpcional5_Click(object sender, EventArgs e)
        {
            LinkButton c = sender as LinkButton;
            GridViewRow row = gvFiltro.Rows[int.Parse(c.CommandArgument)];

            Filtro_BtnOpcional5_Click?.Invoke(sender, e, row);
        }

        public void hgFiltroBtnConsultarPersonalizado_Click(object sender, EventArgs e)
        {
            // Same pattern as the optional buttons: find the row and pass it to the host's
            // subscriber.
            LinkButton c = sender as LinkButton;
            GridViewRow row = gvFiltro.Rows[int.Parse(c.CommandArgument)];
            Filtro_BtnConsultarPersonalizado_Click?.Invoke(sender, e, row);
        }

        /// <summary>
        /// Ejecuta el evento del checkbox chk del HeaderControl de la rejilla.
        /// </summary>
        /// <param name="sender">Control de checkbox que desencadena el evento.</param>
        /// <param name="e">Collección de parámetros del control que dispara el evento.</param>
        public void hgFiltroChk_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox c = sender as CheckBox;
            // No row is passed here; the host gets only the checkbox as sender.
            Filtro_Chk_CheckedChanged?.Invoke(sender, e);
        }
        #endregion eventos botones

        #region Exportar

        public void Exportar()
        {
            Int64 Guid = 0;
            // Reads configuration entry 6928 with "N" as its default. A value of "S" makes the
            // export select every column.
            Boolean ValidarTodos = Motor.LeerConfiguracion(6928, "N").Equals("S") ? true : false;

            using (ExportarFiltroPrc Exportar = new ExportarFiltroPrc(Motor))
            {

                // A manual view name replaces the stored one, and this write goes into ViewState.
                if (!string.IsNullOrWhiteSpace(FiltroVistaManual))
                    FiltroVista = FiltroVistaManual;

                string Columnas = ",";
                string Encabezados = String.Empty;

                // When not all columns are exported, the columns are the caption keys of
                // FiltroCamposUsuario, joined with ", ". If that map is empty, the export falls
                // back to "*".
                if (!ValidarTodos)
                {
                    if (FiltroCamposUsuario != null && FiltroCamposUsuario.Count > 0)
                    {
                        foreach (KeyValuePair<string, string> Campo in FiltroCamposUsuario)
                        {
                            Encabezados += (!String.IsNullOrEmpty(Encabezados) ? ", " : String.Empty) + Campo.Key;
                        }

                    }
                }

                Encabezados = (!String.IsNullOrWhiteSpace(Encabezados) ? Encabezados : "*");
                // Takes the last two characters of the view name. For example, "CLIENTES_VU01"
                // gives "01" and the title "Filtro CLIENTES". A name shorter than two characters
                // throws.
                string VistaSql = FiltroVista.Substring(FiltroVista.Length - 2, 2);

                // All three query forms cap the export at 5000 rows: SQL Server uses TOP 5000 and
                // Oracle uses "ROWNUM < 5001". On the FROM path the Oracle condition goes directly
                // after the FROM text, while the other two paths use the view with "WHERE 1=1 "
                // followed by the stored condition.
                if (EsFiltroSqlFrom)
                    Guid = Exportar.GenerarExportar("Filtro " + FiltroVista.Replace("_VU" + VistaSql, string.Empty), VistaSql, "SELECT " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) ? "TOP 5000" : string.Empty) + " " + Encabezados + " FROM " + FiltroSqlFrom + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " AND ROWNUM < 5001" : string.Empty));
                else if(EsFiltroSqlCommand)
                    Guid = Exportar.GenerarExportar("Filtro " + FiltroVista.Replace("_VU" + VistaSql, string.Empty), VistaSql, "SELECT " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) ? "TOP 5000" : string.Empty) + " " + Encabezados + " FROM " + FiltroVista + " WHERE 1=1 " + FiltroCommandWhere + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " AND ROWNUM < 5001" : string.Empty));
                else                
                    Guid = Exportar.GenerarExportar("Filtro " + FiltroVista.Replace("_VU" + VistaSql, string.Empty), VistaSql, "SELECT " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) ? "TOP 5000" : string.Empty) + " " + Encabezados + " FROM " + FiltroVista + " WHERE 1=1 " + FiltroSqlWhere + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " AND ROWNUM < 5001" : string.Empty));

                //Resultado Procesar
                MostrarMensajeExito("Se creó la petición " + Guid + " en donde encontrará la información exportada.");
            }

            // The export request does not rebind the grid, so the last search is run again when
            // one has been made.
            if (EsBusquedaHabilitada)
            {
                if (EsFiltroSqlFrom)
                    CargarDatosFrom(FiltroSqlFrom, IdControlManual);
                else
                    if (EsFiltroSqlCommand)
                {
                    using (FiltroEstandarPrc FNV = new FiltroEstandarPrc(Motor))
                    {
                        CargarDatosCommand(FNV.CrearCommandParametros(FiltroCommandParametros, FiltroCommandText));
                    }
                }
                else
                    CargarDatos(FiltroSqlWhere);
            }
        }
        #endregion

        #region métodos de apoyo

        private void MostrarMensajeError(string Mensaje)
        {
            // Messages go to a parent that implements IUserControlFiltro with the Error type;
            // otherwise they go to the control's own label, which Page_Load clears on the next
            // request.
            if (Parent is IUserControlFiltro padre)
                padre.MostrarMensajes(Mensaje, ExcepcionTipo.Error);
            else
                lblMensajes.Text = Mensaje;
        }

        private void MostrarMensajeExito(string Mensaje)
        {
            // Same routing as MostrarMensajeError, but with the Informacion type.
            if (Parent is IUserControlFiltro padre)
                padre.MostrarMensajes(Mensaje, ExcepcionTipo.Informacion);
            else
                lblMensajes.Text = Mensaje;
        }
        #endregion
    }
}
