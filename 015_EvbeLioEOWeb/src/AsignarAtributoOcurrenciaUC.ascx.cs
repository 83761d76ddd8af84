/*
 * Lets a user assign attributes to one occurrence of a company position within a dependency,
 * identified by request parameters that are read again on every load. On the first load it fills
 * the position header and the type, group and manual lists, then binds three grids: assigned,
 * updated and removed attributes. A search fills a fourth grid of available attributes, and each
 * row there can be inserted either plainly or with administrative-act data. Checked assigned rows
 * get an end date and act data when the configuration flag is "S". Every data call shares the
 * Motor built in Init, and after each write the grids are rebound while keeping their current page
 * if it still exists.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.EO.BD;
using System.Data;
using EvbeLio.EO.Proceso;
using System.Web.UI.HtmlControls;

namespace EvbeLio.EO.Web {
  /// <summary>
  /// Derives from IUserControl and overrides its Configuracion and Eliminar members at the end of
  /// the class.
  /// </summary>
  public class AsignarAtributoOcurrenciaUC : IUserControl {
    /// <summary>
    /// Filled from the Modo request parameter on every load.
    /// </summary>
    public string sModo;

    /// <summary>
    /// These four keys come from request parameters on every load, before any event handler runs.
    /// sCodOcurrencia and sConsecutivo go through Convert.ToDecimal, so a null value becomes 0 and
    /// a non-numeric value throws FormatException.
    /// </summary>
    public string sCodCargoEmpresa;
    public string sCodOcurrencia;
    public string sCodDependencia;
    public string sConsecutivo;

    /// <summary>
    /// Receives validation and error text, and is cleared near the start of every load.
    /// </summary>
    protected Label lblMensajes;
    protected DataGrid dgAtributosAsignados;
    protected DataGrid dgAtributo;
    protected Button btnBuscarAtributos;
    protected DropDownList ddlGrupo;
    protected DropDownList ddlManualCargo;
    protected DropDownList ddlTipo;
    protected TextBox txtAtributo;
    protected TextBox txtFechaIni;
    protected TextBox txtFechaFin;
    protected TextBox txtCodigo;
    protected TextBox txtCodigoCargo;
    protected Button btnCodigoCargo;
    protected Label lblTituloForma;
    protected Label lblCargo;
    protected TextBox txtDescripcion;
    protected Button btnAdicionar;
    protected Button btnEliminar;
    protected DropDownList ddlCodActoAdmin1;
    protected DropDownList ddlCodActoAdmin2;
    protected TextBox txtObjActo1;
    protected TextBox txtObjActo2;
    protected TextBox txtCodDependencia;
    protected TextBox txtDependencia;
    protected TextBox txtCodOcurrencia;
    protected DataGrid dgAtributosActualizados;
    protected DataGrid dgAtributosEliminados;
    /// <summary>
    /// These three HTML containers, like the two history grids and btnOcultar, are shown or hidden
    /// by the flag held in sConfiguracion2.
    /// </summary>
    protected HtmlGenericControl lbaEliminados;
    protected HtmlGenericControl lbActualizados;
    protected HtmlGenericControl PanelDataGrid;
    protected Button btnOcultar;

    /// <summary>
    /// Read in Page_Load with default "N". "S" makes btnEliminar_Click write end dates and act
    /// data, and makes the ItemDataBound handlers show the act columns at the wider width. A new
    /// control instance is created per request, so the value is read again each time.
    /// </summary>
    private String sConfiguracion = String.Empty;

    /// <summary>
    /// Read on every load with default "S". Only "S" shows the updated and removed history grids
    /// and their labels.
    /// </summary>
    private string sConfiguracion2 = "N";

    /// <summary>
    /// Reset to 0 on every load and set to 1 after an insert in btnAdicionar_Click, where it gates
    /// the insert loop.
    /// </summary>
    private int iVerificaIngreso = 0;


    /// <summary>
    /// Built in AsignarAtributoOcurrenciaUC_Init from the same Motor and used to resolve the
    /// dependency path.
    /// </summary>
    private ClasesGeneralesPrc prcClasesGenerales;

    /// <summary>
    /// Created from the session certificate during Init. Every data and list loader in this class
    /// receives this instance.
    /// </summary>
    private Motor Motor;

    /// <summary>
    /// Validates the request, reads the configuration flags and identifying parameters, and sets
    /// control visibility on every request. Lists and grids are loaded only on the first request,
    /// because view state carries them across postbacks.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {

      try {
        // Anti-forgery validation applies only to postbacks. A failure writes a message and
        // rethrows, so none of the loading below runs.
        if (IsPostBack) {
          System.Web.Helpers.AntiForgery.Validate();
        }
      } catch (System.Web.Mvc.HttpAntiForgeryException) {
        lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
        throw;
      }

      // Only reads the flag while it is still empty. The default "N" applies when no configured
      // value comes back.
      if (string.IsNullOrWhiteSpace(sConfiguracion))
        sConfiguracion = Motor.LeerConfiguracion(6054, "N");

      lblMensajes.Text = "";

      // Read on postbacks too, so the URL must keep carrying these parameters for handlers such as
      // paging and saving to query the right occurrence.
      sModo = Page.Request.Params["Modo"];
      sCodOcurrencia = Page.Request.Params["CodOcurrencia"];
      sCodCargoEmpresa = Page.Request.Params["CodCargoEmpresa"];
      sCodDependencia = Page.Request.Params["CodDependencia"];
      sConsecutivo = Page.Request.Params["Consecutivo"];

      // Registers the shared client-side search script under the key "Buscar". The position search
      // button below relies on it.
      Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

      iVerificaIngreso = 0;


      // The client-side position lookup is given the current position code as a filter and the
      // client IDs of the two boxes it fills.
      btnCodigoCargo.Attributes.Add("onclick", BuscarEOJs.BuscarCodigoCargoEmpresaIl(" CodCargo=" + sCodCargoEmpresa, txtCodigoCargo.ClientID, txtDescripcion.ClientID));
      // The occurrence code comes straight from the request, so it is HTML-encoded before it goes
      // into the label.
      lblTituloForma.Text = "Asignacion de Atributos a Ocurrencia: " + HttpUtility.HtmlEncode(sCodOcurrencia);
      lblCargo.Text = "Cargo Empresa";

      // Read on every request, defaulting to "S", so the visibility below is reapplied on
      // postbacks as well.
      sConfiguracion2 = Motor.LeerConfiguracion(6387, "S");

      // Configuración para visualización de información de Actualización y Eliminación de atributo asignado.
      // Si la config 6387 = S se visualizan las tablas las tablas, de lo contrario se ocultan.

      if (sConfiguracion2 == "S") {
        dgAtributosActualizados.Visible = true;
        dgAtributosEliminados.Visible = true;
        lbaEliminados.Visible = true;
        lbActualizados.Visible = true;
        btnOcultar.Visible = true;
      }
      else {
        dgAtributosActualizados.Visible = false;
        dgAtributosEliminados.Visible = false;
        lbaEliminados.Visible = false;
        lbActualizados.Visible = false;
        btnOcultar.Visible = false;
      }

      // First request only. Header boxes, dropdowns and grids are filled once and then carried by
      // view state.
      if (!Page.IsPostBack) {
        lblMensajes.Text = "";

        CargoDependenciaDS.CargoDependencia_TEODataTable dt;
        CargoDependenciaDS.CargoDependencia_TEORow dr;

        using (CargoDependenciaBD dbDatosCargo = new CargoDependenciaBD(Motor)) {
          // Looks up the position by dependency, position code and sequence. The header boxes are
          // filled only when exactly one row comes back; zero or several rows leave them empty.
          dbDatosCargo.Seleccionar(sCodDependencia, sCodCargoEmpresa, Convert.ToDecimal(sConsecutivo));
          dt = (CargoDependenciaDS.CargoDependencia_TEODataTable)dbDatosCargo.DataSource;

          if (dt.Rows.Count == 1) {
            dr = (CargoDependenciaDS.CargoDependencia_TEORow)dt.Rows[0];

            txtCodDependencia.Text = dr.CodDependencia.ToString();
            // The path is resolved from the request's dependency code, not from the row just read.
            txtDependencia.Text = prcClasesGenerales.ObtenerDependenciaPath(sCodDependencia);
            txtCodigoCargo.Text = dr.CodCargoEmpresa.ToString();
            // ValidaCargo returns the position description. txtCodigoCargo_TextChanged treats an
            // empty result as an unknown position.
            txtDescripcion.Text = dbDatosCargo.ValidaCargo(txtCodigoCargo.Text.ToString());
            txtCodOcurrencia.Text = sCodOcurrencia.ToString();
          }
        }  // asi se asegura el motor db

        {
          // Unfiltered type list. ddlGrupo_SelectedIndexChanged later rebinds this same list
          // filtered by the chosen group.
          TipoAcLsSel dbDatosTipo = new TipoAcLsSel(Motor, true);
          dbDatosTipo.CargarDatos();
          ddlTipo.DataSource = dbDatosTipo.DataSource;
          ddlTipo.DataTextField = dbDatosTipo.DataTextField;
          ddlTipo.DataValueField = dbDatosTipo.DataValueField;
          ddlTipo.DataBind();
        }

        {
          GrupoAcLsSel dbDatosGrupo = new GrupoAcLsSel(Motor, true);
          dbDatosGrupo.CargarDatos();
          ddlGrupo.DataSource = dbDatosGrupo.DataSource;
          ddlGrupo.DataTextField = dbDatosGrupo.DataTextField;
          ddlGrupo.DataValueField = dbDatosGrupo.DataValueField;
          ddlGrupo.DataBind();
        }

        {
          // The manual list is bound before CargarAtributosGuardados runs, because that method
          // sets its SelectedValue from the first assigned row. A value absent from the bound list
          // makes the setter throw ArgumentOutOfRangeException.
          ManualCargoTLsSel ManualCargoTDatos = new ManualCargoTLsSel(Motor, false);
          ManualCargoTDatos.CargarDatos();
          ddlManualCargo.DataSource = ManualCargoTDatos.DataSource;
          ddlManualCargo.DataTextField = ManualCargoTDatos.DataTextField;
          ddlManualCargo.DataValueField = ManualCargoTDatos.DataValueField;
          ddlManualCargo.DataBind();
        }

        // Binds the three grids in the same order used after every save: assigned, updated,
        // removed.
        CargarAtributosGuardados();
        CargarAtributosActualizados();
        CargarAtributosEliminados();
      }
    }

    #region Web Form Designer generated code

    /// <summary>
    /// Attaches all handlers before the base class raises Init.
    /// </summary>
    override protected void OnInit(EventArgs e) {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //
      InitializeComponent();
      // base.OnInit raises Init after InitializeComponent has attached
      // AsignarAtributoOcurrenciaUC_Init, so Motor exists before Page_Load runs. Swapping these
      // two calls would leave Motor null.
      base.OnInit(e);
    }

    // <summary> 
    // Required method for Designer support - do not modify 
    // the contents of this method with the code editor.
    // </summary>
    private void InitializeComponent() {
      txtCodigoCargo.TextChanged += new EventHandler(txtCodigoCargo_TextChanged);
      dgAtributosAsignados.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgAtributosAsignados_PageIndexChanged);
      dgAtributosAsignados.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgAtributosAsignados_ItemDataBound);
      dgAtributosActualizados.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgAtributosActualizados_PageIndexChanged);
      dgAtributosActualizados.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgAtributosActualizados_ItemDataBound);
      dgAtributosEliminados.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgAtributosEliminados_PageIndexChanged);
      dgAtributosEliminados.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgAtributosEliminados_ItemDataBound);
      btnEliminar.Click += new System.EventHandler(this.btnEliminar_Click);
      ddlGrupo.SelectedIndexChanged += new EventHandler(ddlGrupo_SelectedIndexChanged);
      btnBuscarAtributos.Click += new EventHandler(btnBuscarAtributos_Click);
      dgAtributo.PageIndexChanged += new DataGridPageChangedEventHandler(dgAtributo_PageIndexChanged);
      dgAtributo.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgAtributo_ItemDataBound);
      btnAdicionar.Click += new System.EventHandler(this.btnAdicionar_Click);
      this.Load += new System.EventHandler(this.Page_Load);
      this.Init += new System.EventHandler(this.AsignarAtributoOcurrenciaUC_Init);
    }


    /// <summary>
    /// A DataGrid does not keep its data source across postbacks. Each paging handler stores the
    /// new index and then requeries and rebinds; the IsPostBack guard skips this on a first
    /// request.
    /// </summary>
    private void dgAtributo_PageIndexChanged(object source, DataGridPageChangedEventArgs e) {
      if (Page.IsPostBack) {
        dgAtributo.CurrentPageIndex = e.NewPageIndex;
        this.BuscaAtributos();
      }
    } //dgAtributo_PageIndexChanged

    /// <summary>
    /// The assigned grid requeries through CargarAtributosGuardados, which keeps the stored index
    /// when it is still in range.
    /// </summary>
    private void dgAtributosAsignados_PageIndexChanged(object source, DataGridPageChangedEventArgs e) {
      if (Page.IsPostBack) {
        dgAtributosAsignados.CurrentPageIndex = e.NewPageIndex;
        this.CargarAtributosGuardados();
      }
    } //dgAtributosAsignados_PageIndexChanged

    /// <summary>
    /// Same paging pattern for the updated-attributes history grid.
    /// </summary>
    private void dgAtributosActualizados_PageIndexChanged(object source, DataGridPageChangedEventArgs e) {
      if (Page.IsPostBack) {
        dgAtributosActualizados.CurrentPageIndex = e.NewPageIndex;
        this.CargarAtributosActualizados();
      }
    }

    /// <summary>
    /// Same paging pattern for the removed-attributes history grid.
    /// </summary>
    private void dgAtributosEliminados_PageIndexChanged(object source, DataGridPageChangedEventArgs e) {
      if (Page.IsPostBack) {
        dgAtributosEliminados.CurrentPageIndex = e.NewPageIndex;
        this.CargarAtributosEliminados();
      }
    }

    #endregion

    /// <summary>
    /// Binds search results to dgAtributo while keeping the user's page when possible. It first
    /// binds at page 0, because binding with an index at or beyond PageCount throws HttpException.
    /// It then rebinds at the saved index if the new data still has that page. Example: the user
    /// was on index 2 and the new result has 2 pages; 2 is not less than 2, so the grid stays on
    /// the first page.
    /// </summary>
    public void Mostrar_ListView(DataSet Datos) {
      int aux = 0;

      aux = dgAtributo.CurrentPageIndex;

      dgAtributo.CurrentPageIndex = 0;
      dgAtributo.DataSource = Datos;
      dgAtributo.DataBind();

      if (aux < dgAtributo.PageCount) {
        dgAtributo.CurrentPageIndex = aux;
        dgAtributo.DataBind();
      }

      // Binding recreates the rows, so the act dropdown in each row is filled after both binds.
      CargarListaAtributos();
    }


    /// <summary>
    /// Walks the rendered rows of dgAtributo and binds each row's act-type dropdown with a freshly
    /// loaded list, one load per row. Each assignment goes to the ddlCodActoAdmin2 field, so
    /// afterwards that field refers to the last row's dropdown.
    /// </summary>
    public void CargarListaAtributos() {
      for (int i = 0; i < dgAtributo.Items.Count; i++) {
        ddlCodActoAdmin2 = (DropDownList)dgAtributo.Items[i].FindControl("ddlCodActoAdmin2");
        ActoAdministrativoLsSel ActoAdminLista = new ActoAdministrativoLsSel(Motor, true);
        ActoAdminLista.CargarDatos();
        ddlCodActoAdmin2.DataSource = ActoAdminLista.DataSource;
        ddlCodActoAdmin2.DataTextField = ActoAdminLista.DataTextField;
        ddlCodActoAdmin2.DataValueField = ActoAdminLista.DataValueField;
        ddlCodActoAdmin2.DataBind();

      }
    }

    /// <summary>
    /// Queries the attributes already assigned to this dependency, position and occurrence, then
    /// binds them with the same page-keeping steps as Mostrar_ListView. The manual list takes the
    /// codmanualcargo value of the first returned row. An empty result leaves the manual selection
    /// unchanged.
    /// </summary>
    public void CargarAtributosGuardados() {
      using (AtributoOcurrenciaBD dbDatos = new AtributoOcurrenciaBD(Motor)) {
        int aux = 0;
        aux = dgAtributosAsignados.CurrentPageIndex;

        dbDatos.ConsultarAtributosAsignados(sCodDependencia, sCodCargoEmpresa, Convert.ToDecimal(sCodOcurrencia));
        dgAtributosAsignados.DataSource = dbDatos.Datos;

        dgAtributosAsignados.CurrentPageIndex = 0;
        dgAtributosAsignados.DataBind();

        if (aux < dgAtributosAsignados.PageCount) {
          dgAtributosAsignados.CurrentPageIndex = aux;
          dgAtributosAsignados.DataBind();
        }
        if (dbDatos.Datos.Rows.Count>0) {
          ddlManualCargo.SelectedValue = dbDatos.Datos.Rows[0]["codmanualcargo"].ToString();
        }
      }

    }

    /// <summary>
    /// Binds the updated-attributes history for the same dependency, position and occurrence,
    /// keeping the current page when it still exists.
    /// </summary>
    public void CargarAtributosActualizados() {

      using (AtributoOcurrenciaBD dbDatos = new AtributoOcurrenciaBD(Motor)) {
        int aux = 0;
        aux = dgAtributosActualizados.CurrentPageIndex;

        dbDatos.ConsultarAtributosActualizado(sCodDependencia, sCodCargoEmpresa, Convert.ToDecimal(sCodOcurrencia));
        dgAtributosActualizados.DataSource = dbDatos.Datos;

        dgAtributosActualizados.CurrentPageIndex = 0;
        dgAtributosActualizados.DataBind();

        if (aux < dgAtributosActualizados.PageCount) {
          dgAtributosActualizados.CurrentPageIndex = aux;
          dgAtributosActualizados.DataBind();
        }

      }
    }

    /// <summary>
    /// Binds the removed-attributes history with the same keys and page-keeping steps.
    /// </summary>
    public void CargarAtributosEliminados() {
      using (AtributoOcurrenciaBD dbDatos = new AtributoOcurrenciaBD(Motor)) {
        int aux = 0;

        aux = dgAtributosEliminados.CurrentPageIndex;

        dbDatos.ConsultarAtributosEliminados(sCodDependencia, sCodCargoEmpresa, Convert.ToDecimal(sCodOcurrencia));
        dgAtributosEliminados.DataSource = dbDatos.Datos;

        dgAtributosEliminados.CurrentPageIndex = 0;
        dgAtributosEliminados.DataBind();

        if (aux < dgAtributosEliminados.PageCount) {
          dgAtributosEliminados.CurrentPageIndex = aux;
          dgAtributosEliminados.DataBind();
        }
      }
    }

    /// <summary>
    /// Runs one of four attribute queries depending on which of the group and type lists hold the
    /// empty "all" value. Example: group "5" with type "" calls ConsultarAtributosTipoTodos with
    /// group 5. The name filter is upper-cased and the code filter is passed as typed. Any failure,
    /// such as a non-numeric selected value reaching decimal.Parse, is shown in lblMensajes instead
    /// of propagating.
    /// </summary>
    protected void BuscaAtributos() {
      try {
        using (AtributoOcurrenciaBD dbDatos = new AtributoOcurrenciaBD(Motor)) {
          dbDatos.Seleccionar(0, " ", " ", 0);

          // The four conditions cover each empty/non-empty combination exactly once, so exactly
          // one query runs per search. Each branch also shows btnAdicionar, which the delete
          // handler hides.
          if ((ddlGrupo.SelectedItem.Value == "") && (ddlTipo.SelectedItem.Value == "")) {
            dbDatos.ConsultarAtributosTipoTodosGrupoTodos(sCodDependencia, sCodCargoEmpresa, Convert.ToDecimal(sCodOcurrencia), txtAtributo.Text.ToUpper(), txtCodigo.Text);
            this.Mostrar_ListView(dbDatos.dsDatos);
            btnAdicionar.Visible = true;
          }

          if ((ddlTipo.SelectedItem.Value == "") && (ddlGrupo.SelectedItem.Value != "")) {
            dbDatos.ConsultarAtributosTipoTodos(sCodDependencia, sCodCargoEmpresa, Convert.ToDecimal(sCodOcurrencia), decimal.Parse(ddlGrupo.SelectedItem.Value), txtAtributo.Text.ToUpper(), txtCodigo.Text);
            this.Mostrar_ListView(dbDatos.dsDatos);
            btnAdicionar.Visible = true;
          }

          if ((ddlTipo.SelectedItem.Value != "") && (ddlGrupo.SelectedItem.Value == "")) {
            dbDatos.ConsultarAtributosGrupoTodos(sCodDependencia, sCodCargoEmpresa, Convert.ToDecimal(sCodOcurrencia), decimal.Parse(ddlTipo.SelectedItem.Value), txtAtributo.Text.ToUpper(), txtCodigo.Text);
            this.Mostrar_ListView(dbDatos.dsDatos);
            btnAdicionar.Visible = true;
          }

          if ((ddlTipo.SelectedItem.Value != "") && (ddlGrupo.SelectedItem.Value != "")) {
            dbDatos.ConsultarAtributosTipoEspecificoGrupoEspecifico(sCodDependencia, sCodCargoEmpresa, Convert.ToDecimal(sCodOcurrencia), decimal.Parse(ddlTipo.SelectedItem.Value), decimal.Parse(ddlGrupo.SelectedItem.Value), txtAtributo.Text.ToUpper(), txtCodigo.Text);
            this.Mostrar_ListView(dbDatos.dsDatos);
            btnAdicionar.Visible = true;
          }
        }
      } catch (Exception ex) {
        lblMensajes.Text = ex.Message;
      }
    } //BuscaAtributos

    /// <summary>
    /// Searches with the current filters. Paging dgAtributo reruns the same search.
    /// </summary>
    protected void btnBuscarAtributos_Click(object sender, EventArgs e) {
      this.BuscaAtributos();
    }

    /// <summary>
    /// Builds the shared Motor from the certificate stored in session under "Certificado", plus the
    /// helper that depends on it. This runs before Page_Load reads any configuration.
    /// </summary>
    private void AsignarAtributoOcurrenciaUC_Init(object sender, EventArgs e) {
      Motor = new Motor(((Certificado)Page.Session["Certificado"]));
      prcClasesGenerales = new ClasesGeneralesPrc(Motor);
    }

    /// <summary>
    /// Revalidates the typed position code on the server. Example: "abc" skips the lookup and
    /// reports an invalid code; "123" with an empty description reports that the position does not
    /// exist; an empty box clears the description with no message. The grids are then rebound, and
    /// the message is written last.
    /// </summary>
    private void txtCodigoCargo_TextChanged(object sender, EventArgs e) {
      String sDescripcionCargo = "";

      using (CargoDependenciaBD dbDatosCargo = new CargoDependenciaBD(Motor)) {
        // The description is looked up only for non-empty numeric input, so the checks below see
        // an empty description for every other case.
        if (txtCodigoCargo.Text != "" && Validar.EsNumero(txtCodigoCargo.Text))
          sDescripcionCargo = dbDatosCargo.ValidaCargo(txtCodigoCargo.Text);
      }


      lblMensajes.Text = "";
      txtDescripcion.Text = "";

      String sMsg = "";

      if (txtCodigoCargo.Text != "" && !Validar.EsNumero(txtCodigoCargo.Text))
        sMsg = "El Código del Cargo no es válido";

      if (sMsg == "" && txtCodigoCargo.Text != "") {
        if (sDescripcionCargo == "") {
          sMsg = "El Cargo no existe";
        } else {
          txtDescripcion.Text = sDescripcionCargo;

        }
      }

      CargarAtributosGuardados();
      CargarAtributosActualizados();
      CargarAtributosEliminados();

      lblMensajes.Text = sMsg;
    }



    private void ddlGrupo_SelectedIndexChanged(Object sender, EventArgs e) {
      if (ddlGrupo.SelectedItem.Text == "(todo)") {
        TipoAcLsSel dbDatosTipo = new TipoAcLsSel(Motor, true);
        dbDatosTipo.CargarDatos();
        ddlTipo.DataSource = dbDatosTipo.DataSource;
        ddlTipo.DataTextField = dbDatosTipo.DataTextField;
        ddlTipo.DataValueField = dbDatosTipo.DataValueField;
        ddlTipo.DataBind();
      } else {
        TipoAcLsSel dbDatosTipo = new TipoAcLsSel(Motor, true, ddlGrupo.SelectedValue);
        dbDatosTipo.CargarDatos();
        ddlTipo.DataSource = dbDatosTipo.DataSource;
        ddlTipo.DataTextField = dbDatosTipo.DataTextField;
        ddlTipo.DataValueField = dbDatosTipo.DataValueField;
        ddlTipo.DataBind();
      }
    } //ddlGrupo_SelectedIndexChanged

    /// <summary>
    /// Rechecks every row of the assigned grid, not just the one that raised the event. A checked
    /// row enables its end-date and act fields. An unchecked row disables them and clears the end
    /// date, act date and act number; the act object text and act selection are kept. The cell
    /// indexes assume the grid's column layout.
    /// </summary>
    protected void chkAtributoAsignado_CheckedChanged(object sender, EventArgs e) {
      int iNumFilas = dgAtributosAsignados.SelectedIndex;

      foreach (DataGridItem gridItem in dgAtributosAsignados.Items) {
        CheckBox chkAtributoA = (CheckBox)gridItem.Cells[1].FindControl("chkAtributoAsignado");
        TextBox txtFecha = (TextBox)gridItem.Cells[3].FindControl("txtFechaFin");
        DropDownList ddlCodActoAdmin1 = (DropDownList)gridItem.Cells[4].FindControl("ddlCodActoAdmin1");
        TextBox txtNumActoAdmin = (TextBox)gridItem.Cells[5].FindControl("txtNumeroActoAdmin1");
        TextBox txtFechaActoAdmin = (TextBox)gridItem.Cells[6].FindControl("txtFechaActoAdmin1");
        TextBox txtObjActo1 = (TextBox)gridItem.Cells[7].FindControl("txtObjActo1");

        if (chkAtributoA.Checked == true) {
          txtFecha.Enabled = true;
          ddlCodActoAdmin1.Enabled = true;
          txtFechaActoAdmin.Enabled = true;
          txtNumActoAdmin.Enabled = true;
          txtObjActo1.Enabled = true;
        }
        else {
          txtFecha.Enabled = false;
          txtFecha.Text = "";
          txtFechaActoAdmin.Text = "";
          txtNumActoAdmin.Text = "";
          ddlCodActoAdmin1.Enabled = false;
          txtFechaActoAdmin.Enabled = false;
          txtNumActoAdmin.Enabled = false;
          txtObjActo1.Enabled = false;
        }

      }
    }

    /// <summary>
    /// Keeps the two checkboxes in each available-attribute row mutually exclusive. Checking
    /// "update" clears and disables the plain-assign box and enables the act fields. Unchecking
    /// clears the start date, act date, number and object text, disables those fields, and
    /// re-enables plain assign.
    /// </summary>
    protected void chkActualizar_CheckedChanged(object sender, EventArgs e) {

      int iNumFilas = dgAtributo.SelectedIndex;

      // Variables con valores predeterminados
      object oFechaInicial = DBNull.Value; // Fecha inicial
      object oCodActoAdm = DBNull.Value; // Código Acto Administrativo 
      object oFechaActoAdm = DBNull.Value; // Fecha Acto Administrativo 



      foreach (DataGridItem gridItem in dgAtributo.Items) {
        CheckBox chkActualizarAux = (CheckBox)gridItem.Cells[2].FindControl("chkActualizar");
        CheckBox chkAtributoAux = (CheckBox)gridItem.Cells[1].FindControl("chkAtributo");
        TextBox txtFechaIniAux  = (TextBox)gridItem.Cells[3].FindControl("txtFechaIni");
        TextBox txtFechaActoAdminAux = (TextBox)gridItem.Cells[6].FindControl("txtFechaActoAdmin2");
        TextBox txtNumActoAdminAux = (TextBox)gridItem.Cells[5].FindControl("txtNumActoAdmin2");
        TextBox txtObjActo2Aux = (TextBox)gridItem.Cells[7].FindControl("txtObjActo2");
        DropDownList ddlCodActoAdmin2Aux = (DropDownList)gridItem.Cells[4].FindControl("ddlCodActoAdmin2");

        if (chkActualizarAux.Checked == true) {
          txtFechaIniAux.Enabled = true;
          chkAtributoAux.Enabled = false;
          chkAtributoAux.Checked = false;
          txtFechaActoAdminAux.Enabled = true;
          txtNumActoAdminAux.Enabled = true;
          txtObjActo2Aux.Enabled = true;
          ddlCodActoAdmin2Aux.Enabled = true;
        }
        else {
          txtFechaIniAux.Enabled = false;
          txtFechaIniAux.Text = "";
          ddlCodActoAdmin2Aux.Enabled = false;
          txtFechaActoAdminAux.Enabled = false;
          txtNumActoAdminAux.Enabled = false;
          txtObjActo2Aux.Enabled = false;
          chkAtributoAux.Enabled = true;
          txtFechaActoAdminAux.Text = "";
          txtNumActoAdminAux.Text = "";
          txtObjActo2Aux.Text = "";
        }
      }
    }

    /// <summary>
    /// The reverse rule: a checked plain-assign box clears and disables the row's "update" box, and
    /// unchecking re-enables it. btnAdicionar_Click relies on this exclusivity to insert each row
    /// at most once.
    /// </summary>
    protected void chkAtributo_CheckedChanged(object sender, EventArgs e) {

      int iNumFilas = dgAtributo.SelectedIndex;

      foreach (DataGridItem gridItem in dgAtributo.Items) {
        CheckBox chkActualizarAux = (CheckBox)gridItem.Cells[2].FindControl("chkActualizar");
        CheckBox chkAtributoAux = (CheckBox)gridItem.Cells[1].FindControl("chkAtributo");
        TextBox txtFechaIniAux = (TextBox)gridItem.Cells[3].FindControl("txtFechaIni");

        if (chkAtributoAux.Checked == true) {
          chkActualizarAux.Enabled = false;
          chkActualizarAux.Checked = false;
        }
        else {
          chkActualizarAux.Enabled = true;
        }
      }
    }

    /// <summary>
    /// Processes the checked rows of the assigned grid. How it does so depends on sConfiguracion.
    /// Any exception is logged through UtilHG.EventoCatch and its message shown.
    /// </summary>
    protected void btnEliminar_Click(object sender, System.EventArgs e) {

      Boolean vSelecion = false;
      decimal vConsecutivo = 0;

      int i = 0;

      try {
        // With "S", each checked row is validated and then written with
        // ActualizarDatosCargoEmpresa, one row at a time. A validation exception stops the loop,
        // but rows already written stay written, and the grids are not reloaded.
        if (sConfiguracion.Equals("S")) {
          // Variables con valores predeterminados
          object oFechaFinal = DBNull.Value;
          // These values carry over between rows, but each one is reassigned, or the code throws,
          // for every checked row before the write.
          object oCodActoAdm = DBNull.Value;
          object oFechaActoAdm = DBNull.Value;
          object oObjActo = DBNull.Value;
          object oNumActoAdministrativo = DBNull.Value;



          using (AtributoOcurrenciaBD dbDatos = new AtributoOcurrenciaBD(Motor)) {
            for (int j = 0; j < dgAtributosAsignados.Items.Count; j++)
            {
              TextBox txtFechaFin = (TextBox)dgAtributosAsignados.Items[j].FindControl("txtFechaFin");
              ddlCodActoAdmin1 = (DropDownList)dgAtributosAsignados.Items[j].FindControl("ddlCodActoAdmin1");
              TextBox txtFechaActoAdmin = (TextBox)dgAtributosAsignados.Items[j].FindControl("txtFechaActoAdmin1");
              TextBox txtNumActoAdmin = (TextBox)dgAtributosAsignados.Items[j].FindControl("txtNumeroActoAdmin1");
              txtObjActo1 = (TextBox)dgAtributosAsignados.Items[j].FindControl("txtObjActo1");


              if (((CheckBox)dgAtributosAsignados.Items[j].FindControl("chkAtributoAsignado")).Checked) {
                // The act date and object are optional, so they are reset to DBNull for each row.
                // This keeps one row's values from leaking into the next.
                oFechaActoAdm = DBNull.Value;
                oObjActo = DBNull.Value;
                // The end date is required and is parsed with Fecha.ParseFecha. An empty or
                // invalid date aborts with a message.
                if (txtFechaFin.Text != "" && Validar.EsFecha(txtFechaFin.Text)) {
                  oFechaFinal = Fecha.ParseFecha(txtFechaFin.Text);
                }
                else
                  throw (new System.ApplicationException("Fecha Final NO valida"));

                // The act date may be left empty, but any text typed there must be a valid date.
                if (txtFechaActoAdmin.Text != "") {
                  if (Validar.EsFecha(txtFechaActoAdmin.Text))
                    oFechaActoAdm = Fecha.ParseFecha(txtFechaActoAdmin.Text);
                  else
                    throw (new System.ApplicationException("Fecha Acto Admistrativo Cierre NO valida"));
                }


                // The act number is required; it is passed through as typed text.
                if (txtNumActoAdmin.Text != "" ) {
                  oNumActoAdministrativo = txtNumActoAdmin.Text;
                }
                else
                  throw (new System.ApplicationException("Numero Acto Admistrativo Cierre NO valido"));

                if (txtObjActo1.Text != "")
                  oObjActo = txtObjActo1.Text;


                // The first cell holds the attribute code as plain text. decimal.Parse throws
                // FormatException if it is not numeric.
                decimal iCodAtributo = decimal.Parse(dgAtributosAsignados.Items[j].Cells[0].Text);

                // An act type must be selected. A null item or a blank value aborts the row.
                if (ddlCodActoAdmin1.SelectedItem != null && !string.IsNullOrWhiteSpace(ddlCodActoAdmin1.SelectedItem.Value)) {
                  oCodActoAdm = ddlCodActoAdmin1.SelectedItem.Value;
                }
                else {
                  throw new ApplicationException("Código de Acto Administrativo Actualización NO Válido");
                }

                // The write uses the code currently in txtCodigoCargo, not the request's position
                // code, so an edited code box takes effect here.
                dbDatos.ActualizarDatosCargoEmpresa(iCodAtributo, txtCodigoCargo.Text, sCodDependencia, Convert.ToDecimal(sCodOcurrencia), oFechaFinal, oCodActoAdm, oFechaActoAdm, oNumActoAdministrativo, oObjActo);


              }
            }
            // Rebinds all three grids after the loop, then refreshes dgAtributo from this
            // instance's dsDatos.
            CargarAtributosGuardados();
            CargarAtributosActualizados();
            CargarAtributosEliminados();
            this.Mostrar_ListView(dbDatos.dsDatos);
          }

          // The add button stays hidden until the next search shows it again.
          btnAdicionar.Visible = false;

        }
        else {
          using (AtributoOcurrenciaBD dbDatos = new AtributoOcurrenciaBD(Motor)) {
            for (i = 0; i < dgAtributosAsignados.Items.Count; i++)
            {
              if (((CheckBox)dgAtributosAsignados.Items[i].FindControl("chkAtributoAsignado")).Checked) {
                // In this branch a checked row whose tenth cell is empty raises "Secuencia del
                // atributo NO valida". A non-numeric value fails in decimal.Parse, and that error
                // is also shown.
                if ((dgAtributosAsignados.Items[i].Cells[9].Text != null) && (dgAtributosAsignados.Items[i].Cells[9].Text.Equals(String.Empty, StringComparison.OrdinalIgnoreCase)))
                  throw (new System.ApplicationException("Secuencia del atributo NO valida"));

                vConsecutivo = decimal.Parse(dgAtributosAsignados.Items[i].Cells[9].Text);
                decimal iCodAtributo = decimal.Parse(dgAtributosAsignados.Items[i].Cells[0].Text);
              }
              vConsecutivo = 0;
            }
            CargarAtributosGuardados();
            CargarAtributosActualizados();
            CargarAtributosEliminados();
            this.Mostrar_ListView(dbDatos.dsDatos);
          } // asi se asegura
          btnAdicionar.Visible = false;

          if (vSelecion)
            throw (new System.ApplicationException("Existen elementos relacionados."));
        }


      } catch (Exception ex) {
        // Both kinds of failure are logged, and the exception text is shown to the user.
        UtilHG.EventoCatch(ex);
        lblMensajes.Text = ex.Message.ToString();
      }

    }

    /// <summary>
    /// Inserts the rows checked in the available-attributes grid. Rows with "update" checked need a
    /// start date, act date, act number and act type, and are inserted with that act data.
    /// Plain-assign rows are inserted with the chosen manual only. Validation throws on the first
    /// bad row; rows inserted before it stay inserted.
    /// </summary>
    protected void btnAdicionar_Click(object sender, System.EventArgs e) {
      TextBox txtFechaActoAdmin;
      TextBox txtNumActoAdmin;

      // Variables con valores predeterminados
      object oFechaInicial = DBNull.Value; // Fecha inicial
      object oDiasVigencia = DBNull.Value; // Días vigencia
      object oCodManualCargo = DBNull.Value; // Código Manual de Cargo
      object oCodActoAdm = DBNull.Value; // Código Acto Administrativo 
      object oFechaActoAdm = DBNull.Value; // Fecha Acto Administrativo 
      object oNumActoAdministrativo = DBNull.Value; // Numero Acto Administrativo
      object oObjActo = DBNull.Value; // Objeto Acto Administrativo 

      string sMsg = "";

      try {
        // The grids are rebound before inserting so they reflect current data even when validation
        // fails.
        CargarAtributosGuardados();
        CargarAtributosActualizados();
        CargarAtributosEliminados();

        // sMsg and iVerificaIngreso both gate the insert loop. Page_Load resets the flag to 0 on
        // each request.
        if (sMsg == "" && iVerificaIngreso == 0) {
          using (AtributoOcurrenciaBD dbDatos = new AtributoOcurrenciaBD(Motor)) {

            // Tomar el valor del tipo de manual de cargo escogido
            oCodManualCargo = ddlManualCargo.SelectedItem.Value;

            for (int i = 0; i < dgAtributo.Items.Count; i++)
            {
              // Each row's attribute code is parsed, checked or not, and the start date is reset
              // so plain-assign rows get DBNull.
              decimal iCodAtributo = decimal.Parse(dgAtributo.Items[i].Cells[0].Text);
              oFechaInicial = DBNull.Value;
              if (((CheckBox)dgAtributo.Items[i].FindControl("chkActualizar")).Checked) {

                // Tomando cada uno de los atributos del DataGrid de Atributos Disponibles.
                txtFechaIni = (TextBox)dgAtributo.Items[i].FindControl("txtFechaIni");
                txtFechaActoAdmin = (TextBox)dgAtributo.Items[i].FindControl("txtFechaActoAdmin2");
                txtNumActoAdmin = (TextBox)dgAtributo.Items[i].FindControl("txtNumActoAdmin2");
                txtObjActo2 = (TextBox)dgAtributo.Items[i].FindControl("txtObjActo2");
                ddlCodActoAdmin2 = (DropDownList)dgAtributo.Items[i].FindControl("ddlCodActoAdmin2");

                // The start date is required. Unlike btnEliminar_Click, dates here go to Insertar
                // as the typed text and are not parsed.
                if (txtFechaIni.Text != "" && Validar.EsFecha(txtFechaIni.Text))
                  oFechaInicial = txtFechaIni.Text;
                else {
                  throw (new System.ApplicationException("Fecha Inicial Actualizacion NO Valida"));                
                }

                if (txtFechaIni.Text != "" && Validar.EsFecha(txtFechaIni.Text))
                  oFechaInicial = txtFechaIni.Text;

                // The act date is checked with Validar.EsFecha before the emptiness test below, so
                // whether an empty box is accepted depends on that method.
                if (!Validar.EsFecha(txtFechaActoAdmin.Text)) {
                  throw (new System.ApplicationException("Fecha Acto Administrativo Actualizacion NO Valida"));                
                }

                if (txtFechaActoAdmin.Text != "" && Validar.EsFecha(txtFechaActoAdmin.Text))
                  oFechaActoAdm = txtFechaActoAdmin.Text;

                // The act number is required for update rows.
                if (txtNumActoAdmin.Text != "")
                  oNumActoAdministrativo = txtNumActoAdmin.Text;
                else {
                  throw (new System.ApplicationException("Numero Acto Administrativo Actualizacion NO Valida"));                
                }


                // An act type must be selected. A null item or a blank value stops the whole pass.
                if (ddlCodActoAdmin2.SelectedItem != null && !string.IsNullOrWhiteSpace(ddlCodActoAdmin2.SelectedItem.Value)) {
                  oCodActoAdm = ddlCodActoAdmin2.SelectedItem.Value;
                }
                else {
                  throw new ApplicationException("Código de Acto Administrativo Actualización NO Válido");
                }

                // The object text is passed as typed, an empty string included, rather than
                // DBNull.
                oObjActo = txtObjActo2.Text;

                // Inserts with the code from txtCodigoCargo, the request's dependency and
                // occurrence, and the act values gathered above.
                dbDatos.Insertar(iCodAtributo, txtCodigoCargo.Text, sCodDependencia, Convert.ToDecimal(sCodOcurrencia), oFechaInicial, oCodManualCargo, oCodActoAdm, oFechaActoAdm, oNumActoAdministrativo, oObjActo);

                // Marks that an insert happened and leaves an "I" message in session for the
                // hosting page.
                iVerificaIngreso = 1;
                Session["Mensaje"] = new EVROLIN.HG.Web.Mensaje("Atributos en Ocurrencia", "I");

                CargarAtributosGuardados();
                CargarAtributosActualizados();
                CargarAtributosEliminados();
                lblMensajes.Text = "";

              }

              // Plain assignment passes null for all four act values. Its start date is still
              // DBNull, because the update box is cleared whenever this one is checked.
              if (((CheckBox)dgAtributo.Items[i].FindControl("chkAtributo")).Checked) {
                dbDatos.Insertar(iCodAtributo, txtCodigoCargo.Text, sCodDependencia, Convert.ToDecimal(sCodOcurrencia), oFechaInicial, oCodManualCargo, null, null, null, null);

                iVerificaIngreso = 1;

                // Devolver mensaje de insertado
                Session["Mensaje"] = new EVROLIN.HG.Web.Mensaje("Atributos en Ocurrencias", "I");


                CargarAtributosGuardados();
                CargarAtributosActualizados();
                CargarAtributosEliminados();
                lblMensajes.Text = "";
              }
            }

          }
          // The search reruns so that inserted attributes no longer show as available; this also
          // shows btnAdicionar again.
          this.BuscaAtributos();
        }
      } catch (ApplicationException ex) {
        // Both catch branches format the message through UtilHGPrc.EventoCatch with the same
        // module labels.
        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "AtributoOcurrenciaFltUC");
      } catch (Exception ex) {
        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "AtributoOcurrenciaFltUC");
      }
    }


    /// <summary>
    /// For data rows, binds the act-type dropdown with a freshly loaded list. For any row with at
    /// least nine cells, it shows or hides cells 4 to 8 by the sConfiguracion flag. The grid width
    /// is set to 646 or 1108 to match; it is set again for each row, always with the same value.
    /// </summary>
    protected void dgAtributosAsignados_ItemDataBound(object sender, DataGridItemEventArgs e) {

      if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {
        ddlCodActoAdmin1 = (DropDownList)e.Item.Cells[4].FindControl("ddlCodActoAdmin1");
        ActoAdministrativoLsSel ActoAdminLista = new ActoAdministrativoLsSel(Motor, true);
        ActoAdminLista.CargarDatos();
        ddlCodActoAdmin1.DataSource = ActoAdminLista.DataSource;
        ddlCodActoAdmin1.DataTextField = ActoAdminLista.DataTextField;
        ddlCodActoAdmin1.DataValueField = ActoAdminLista.DataValueField;
        ddlCodActoAdmin1.DataBind();
      }

      // Header and footer rows also pass this test, so their columns hide in step with the data
      // cells.
      if (e.Item.Cells.Count >= 9) // Number of data columns in your DataGrid
      {
        if (sConfiguracion.Equals("N")) {
          dgAtributosAsignados.Width = 646;
          e.Item.Cells[4].Visible = false;
          e.Item.Cells[5].Visible = false;
          e.Item.Cells[6].Visible = false;
          e.Item.Cells[7].Visible = false;
          e.Item.Cells[8].Visible = false;
        }
        else {
          dgAtributosAsignados.Width = 1108;
          e.Item.Cells[4].Visible = true;
          e.Item.Cells[5].Visible = true;
          e.Item.Cells[6].Visible = true;
          e.Item.Cells[7].Visible = true;
          e.Item.Cells[8].Visible = true;
        }
      }

    }


    /// <summary>
    /// Only the width follows the flag here; the history grid keeps all its columns visible.
    /// </summary>
    protected void dgAtributosActualizados_ItemDataBound(object sender, DataGridItemEventArgs e) {
      if (e.Item.Cells.Count >= 6) // Number of data columns in your DataGrid
      {
        if (sConfiguracion.Equals("N")) {
          dgAtributosActualizados.Width = 646;
        }
        else {
          dgAtributosActualizados.Width = 1108;
        }
      }


    }

    /// <summary>
    /// Same width rule for the removed-attributes grid.
    /// </summary>
    protected void dgAtributosEliminados_ItemDataBound(object sender, DataGridItemEventArgs e) {
      if (e.Item.Cells.Count >= 6) // Number of data columns in your DataGrid
      {
        if (sConfiguracion.Equals("N")) {
          dgAtributosEliminados.Width = 646;
        }
        else {
          dgAtributosEliminados.Width = 1108;
        }
      }
    }

    /// <summary>
    /// Hides or shows the start-date and act columns, cells 3 to 8, of the available grid by the
    /// same flag. The checkbox handlers still read those cells by index.
    /// </summary>
    protected void dgAtributo_ItemDataBound(object sender, DataGridItemEventArgs e) {

      if (e.Item.Cells.Count >= 9) // Number of data columns in your DataGrid
      {
        if (sConfiguracion.Equals("N")) {
          dgAtributo.Width = 646;
          e.Item.Cells[3].Visible = false;
          e.Item.Cells[4].Visible = false;
          e.Item.Cells[5].Visible = false;
          e.Item.Cells[6].Visible = false;
          e.Item.Cells[7].Visible = false;
          e.Item.Cells[8].Visible = false;
        }
        else {
          dgAtributo.Width = 1108;
          e.Item.Cells[3].Visible = true;
          e.Item.Cells[4].Visible = true;
          e.Item.Cells[5].Visible = true;
          e.Item.Cells[6].Visible = true;
          e.Item.Cells[7].Visible = true;
          e.Item.Cells[8].Visible = true;
        }
      }
    }

    /// <summary>
    /// Passes fixed flags to the base class's ConfigurarBotones.
    /// </summary>
    public override void Configuracion() {
      base.ConfigurarBotones(false, true, true, false);
    }

    /// <summary>
    /// Removal through the base interface is refused. Closing assignments goes through
    /// btnEliminar_Click instead.
    /// </summary>
    public override void Eliminar(Dictionary<string, string> ParametrosReservados) {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Toggles the history panel and switches the button caption between "Ocultar" and "Ver
    /// Historial". The button is visible only when sConfiguracion2 is "S".
    /// </summary>
    protected void btnOcultar_Click(object sender, EventArgs e)
    {
      if (!PanelDataGrid.Visible)
      {
        PanelDataGrid.Visible = true;
        btnOcultar.Text = "Ocultar";
      }
      else
      {
        PanelDataGrid.Visible = false;
        btnOcultar.Text = "Ver Historial";
      }
    }
  }

}
